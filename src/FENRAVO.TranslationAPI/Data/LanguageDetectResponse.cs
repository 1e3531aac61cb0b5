/*
 * Shapes language detection traffic: a request sends an array of input texts under "inputs", and
 * the reply returns an "outputs" array of detections, each with a language code and a confidence
 * score.
 */
using System.Runtime.Serialization;
using FENRAVO.Common.APIService.Data;

namespace FENRAVO.TranslationAPI.Data
{
    [DataContract]
    public class LanguageDetectRequest : WarningError
    {
        [DataMember(Name = "inputs")]
        public string[] Inputs;
    }

    [DataContract]
    public class LanguageDetection : WarningError
    {
        [DataMember(Name = "detectedLanguage")]
        public string DetectedLanguage;
        [DataMember(Name = "detectedLanguageConfidence")]
        public double DetectedLanguageConfidence;
    }

    [DataContract]
    public class LanguageDetectResponse : WarningError
    {
        [DataMember(Name = "outputs")]
        public LanguageDetection[] Outputs;
    }
}
