/*
 * Defines the JSON shapes of a translation call. A request names source and target languages, an
 * optional profile, format and domain, a back-translation switch and an array of input texts, and
 * the reply holds an array of outputs. Each output carries the translated text, the detected
 * language with its confidence, scored domain guesses and a version string.
 */
using System.Runtime.Serialization;
using FENRAVO.Common.APIService.Data;

namespace FENRAVO.TranslationAPI.Data
{
    [DataContract]
    public class TranslationRequest : WarningError
    {
        [DataMember(Name = "source")]
        public string Source;

        [DataMember(Name = "target")]
        public string Target;

        [DataMember(Name = "profile")]
        public string ProfileId;

        [DataMember(Name = "format")]
        public string Format;

        [DataMember(Name = "domain")]
        public string Domain;

        /// <summary>
        /// A plain bool that defaults to false, unlike the nullable flag on each output.
        /// </summary>
        [DataMember(Name = "backTranslation")]
        public bool BackTranslation;

        [DataMember(Name = "inputs")]
        public string[] Inputs;
    }

    [DataContract]
    public class TranslationResponseOutputDomain
    {
        [DataMember(Name = "name")]
        public string Name;
        [DataMember(Name = "score")]
        public double Score;
    }

    [DataContract]
    public class TranslationResponseOutput : WarningError
    {
        /// <summary>
        /// Several domains may be reported, each with a name and a score.
        /// </summary>
        [DataMember(Name = "detectedDomain")]
        public TranslationResponseOutputDomain[]
            DetectedDomain;

        [DataMember(Name = "detectedLanguage")]
        public string DetectedLanguage;
        [DataMember(Name = "detectedLanguageConfidence")]
        public double DetectedLanguageConfidence;
        [DataMember(Name = "output")]
        public string Output;
        [DataMember(Name = "backTranslation")]
        public bool? BackTranslation;
        [DataMember(Name = "version")]
        public string Version;
    }

    [DataContract]
    public class TranslationResponse : WarningError
    {
        [DataMember(Name = "outputs")]
        public TranslationResponseOutput[]
            Outputs;
    }
}
