/*
 * Flattens a TranslationFeedback into the JSON body sent as feedback. The constructor copies the
 * texts, rating, severity, suggestion and comment, and lifts the language codes and profile id out
 * of the nested options. Both enums are written as strings through Newtonsoft's
 * StringEnumConverter.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace FENRAVO.TranslationAPI.Data
{
    [DataContract]
    public class TranslationFeedbackRequest
    {
        public TranslationFeedbackRequest(TranslationFeedback feedback)
        {
            SourceText = feedback.SourceText;
            TargetText = feedback.TargetText;
            // feedback itself must not be null, but its TranslationOptions may be, and then
            // source, target and profile stay null.
            SourceLanguage = feedback.TranslationOptions?.SourceLanguage;
            TargetLanguage = feedback.TranslationOptions?.TargetLanguage;
            ProfileId = feedback.TranslationOptions?.ProfileId;
            TranslationRating = feedback.TranslationRating;
            ProblemSeverity = feedback.ProblemSeverity;
            SuggestedTranslation = feedback.SuggestedTranslation;
            Comment = feedback.Comment;
        }

        [DataMember(Name = "sourceText")]
        public string SourceText;

        [DataMember(Name = "targetText")]
        public string TargetText;

        [DataMember(Name = "source")]
        public string SourceLanguage;

        [DataMember(Name = "target")]
        public string TargetLanguage;

        [DataMember(Name = "profile")]
        public string ProfileId;

        /// <summary>
        /// StringEnumConverter emits the EnumMember values, so NonNative goes out as "non-native"
        /// rather than as a number.
        /// </summary>
        [DataMember(Name = "translationRating")]
        [JsonConverter(typeof(StringEnumConverter))]
        public TranslationRating TranslationRating;

        [DataMember(Name = "problemSeverity")]
        [JsonConverter(typeof(StringEnumConverter))]
        public ProblemSeverity ProblemSeverity;

        [DataMember(Name = "suggestedTranslation")]
        public string SuggestedTranslation;

        [DataMember(Name = "comment")]
        public string Comment;
    }
}
