namespace FENRAVO.TranslationAPI
{
    using FENRAVO.Common.APIService;

    public class TranslationFormat
    {
        private readonly TranslationFormatCapability mTranlsationFormatCapability;

        public TranslationFormatCapability Capability
        {
            get { return mTranlsationFormatCapability; }
        }

        public string InputMimetype
        {
            get { return mTranlsationFormatCapability.InputMimetype; }
        }

        public string OutputMimetype
        {
            get { return mTranlsationFormatCapability.OutputMimetype; }
        }

        public string SourceFileExtension { get;  }

        public string TargetFileExtension { get; }

        public bool CanBeUSed
        {
            get { return mTranlsationFormatCapability != null; }
        }

        public bool PreserveExtension
        {
            get { return object.Equals(SourceFileExtension, TargetFileExtension); }
        }

        public TranslationFormat(string sourceFileExtension, TranslationFormatCapability tranlsationFormatCapability, string targetFileExtension)
        {
            SourceFileExtension = sourceFileExtension;
            mTranlsationFormatCapability = tranlsationFormatCapability;
            TargetFileExtension = targetFileExtension;
        }
    }
}
