/*
 * Data contract that serializes a feedbackId member alongside the fields inherited from
 * WarningError.
 */
using System.Runtime.Serialization;
using FENRAVO.Common.APIService.Data;

namespace FENRAVO.TranslationAPI
{
    [DataContract]
    public class TranslationFeedbackResponse : WarningError
    {
        [DataMember(Name="feedbackId")]
        public string FeedbackId;
    }
}
