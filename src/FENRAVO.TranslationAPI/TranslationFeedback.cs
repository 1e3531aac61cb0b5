/*
 * Collects a user's judgment of one translation. The source and target texts are fixed at
 * construction, while the options, suggestion, comment, rating and severity stay editable, with
 * rating and severity defaulting to Disfluent and Normal.
 */
using System;

namespace FENRAVO.TranslationAPI
{
    /// <summary>
    /// Represents feedback on a translation.
    /// </summary>
    public class TranslationFeedback
    {
        /// <summary>
        /// Invoked when the feedback has been sent.
        /// </summary>
        public event EventHandler FeedbackSendt;
        public string SourceText { get; }
        public string TargetText { get; }
        public TranslationOptions TranslationOptions { get; set; }
        public string SuggestedTranslation { get; set; }
        public string Comment { get; set; }
        public TranslationRating TranslationRating { get; set; } = TranslationRating.Disfluent;
        public ProblemSeverity ProblemSeverity { get; set; } = ProblemSeverity.Normal;

        public TranslationFeedback(string sourceText, string targetText)
        {
            SourceText = sourceText;
            TargetText = targetText;
            // The suggestion starts as the existing translation, so feedback sent unedited
            // proposes no change.
            SuggestedTranslation = targetText;
        }

        public string FeedbackId { get; private set; }

        public void SetFeedbackId(string feedbackId)
        {
            FeedbackId = feedbackId;
            // The id is stored before the event fires, so handlers can read FeedbackId, and the
            // event is raised on every call.
            FeedbackSendt?.Invoke(this, EventArgs.Empty);
        }
    }
}
