/*
 * Mutable holder for output text, the detected language and its confidence.
 */
namespace FENRAVO.TranslationAPI
{
    public class TranslationResponse
    {
        public string DetectedLanguage;
        public double DetectedLanguageConfidence;
        public string Output;
    }
} 
