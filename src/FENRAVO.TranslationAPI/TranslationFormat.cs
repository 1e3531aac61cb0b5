/*
 * Pairs source and target file extensions with a TranslationFormatCapability and exposes that
 * capability's input and output MIME types; the constructor sets all state once.
 */
namespace FENRAVO.TranslationAPI
{
    using FENRAVO.Common.APIService;

    public class TranslationFormat
    {
        private readonly TranslationFormatCapability mTranslationFormatCapability;

        public TranslationFormatCapability Capability
        {
            get { return mTranslationFormatCapability; }
        }

        public string InputMimetype
        {
            get { return mTranslationFormatCapability.InputMimetype; }
        }

        public string OutputMimetype
        {
            get { return mTranslationFormatCapability.OutputMimetype; }
        }

        public string SourceFileExtension { get;  }

        public string TargetFileExtension { get; }

        /// <summary>
        /// False when no capability was supplied; InputMimetype and OutputMimetype read through the
        /// capability, so check this before using them.
        /// </summary>
        public bool CanBeUSed
        {
            get { return mTranslationFormatCapability != null; }
        }

        /// <summary>
        /// String equality here is ordinal and case-sensitive, so "DOCX" and "docx" differ, while
        /// two null extensions count as equal.
        /// </summary>
        public bool PreserveExtension
        {
            get { return object.Equals(SourceFileExtension, TargetFileExtension); }
        }

        public TranslationFormat(string sourceFileExtension, TranslationFormatCapability translationFormatCapability, string targetFileExtension)
        {
            SourceFileExtension = sourceFileExtension;
            mTranslationFormatCapability = translationFormatCapability;
            TargetFileExtension = targetFileExtension;
        }
    }
}
