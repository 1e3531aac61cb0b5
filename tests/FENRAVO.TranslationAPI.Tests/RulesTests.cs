/*
 * Checks rules of the SDK's data types that need no server: how translation options validate and
 * compare, how language pairs and profiles are found for a set of options, what a format reports,
 * and the events raised by feedback and profiles. Each test builds its objects by hand, so the
 * expected values follow only from the arguments shown.
 */
using System;
using System.Collections.Generic;
using FENRAVO.Common.APIService;
using FENRAVO.TranslationAPI.Data;
using Xunit;

namespace FENRAVO.TranslationAPI.Tests
{
    /// <summary>
    /// The rules that need no back end
    /// </summary>
    public class RulesTests
    {
        [Fact]
        public void TranslationOptionsChecksLanguagesAndComparesByValue()
        {
            // A null language is expected to throw ArgumentNullException, while a whitespace-only
            // one throws ArgumentException, so a blank language counts as invalid rather than as
            // missing.
            Assert.Throws<ArgumentNullException>(() => new TranslationOptions(null, "fr", null));
            Assert.Throws<ArgumentException>(() => new TranslationOptions("en", " ", null));

            var options = new TranslationOptions("en", "fr", "12");
            Assert.Equal(options, new TranslationOptions("en", "fr", "12"));
            Assert.Equal(options.GetHashCode(), new TranslationOptions("en", "fr", "12").GetHashCode());
            // Copying the options with the Valid status is expected to give an unequal value, so
            // the status takes part in equality along with the languages and the profile id.
            Assert.NotEqual(options, new TranslationOptions(options, TranslationOptionsStatus.Valid));
            Assert.NotEqual(options, new TranslationOptions("en", "fr", "3"));

            // The text form is source>target, followed by " ProfileId:" and the id only when a
            // profile id is set.
            Assert.Equal("en>fr ProfileId:12", options.ToString());
            Assert.Equal("en>fr", new TranslationOptions("en", "fr", null).ToString());
            Assert.False(options.SourceEqualTarget());
            Assert.True(new TranslationOptions("fr", "fr", null).SourceEqualTarget());
        }

        [Fact]
        public void CompatiblePairAndProfileMatchTheOptions()
        {
            // The first pair has no profiles, and the second holds en>fr with profiles 3 and 12 in
            // that order, so index 1 of its Profiles is profile 12.
            var pairs = new List<LanguagePairWithProfiles>
            {
                new LanguagePairWithProfiles { Source = "en", Target = "de", Profiles = new Profile[0] },
                new LanguagePairWithProfiles { Source = "en", Target = "fr", Profiles = new[] { new Profile { Id = "3" }, new Profile { Id = "12" } } },
            };

            Assert.Same(pairs[1], pairs.GetCompatiblePair("en", "fr"));
            Assert.Null(pairs.GetCompatiblePair("fr", "en"));
            // A blank target matches no pair and gives null instead of throwing.
            Assert.Null(pairs.GetCompatiblePair("en", " "));

            Assert.Same(pairs[1].Profiles[1], pairs.GetCompatibleProfile(new TranslationOptions("en", "fr", "12")));
            Assert.Null(pairs.GetCompatibleProfile(new TranslationOptions("en", "fr", "7")));
            // A null profile id finds no profile, even though the en>fr pair has two.
            Assert.Null(pairs.GetCompatibleProfile(new TranslationOptions("en", "fr", null)));
            // Profile 12 exists only under en>fr, so reversed languages find nothing: the pair is
            // matched first, and only then the id.
            Assert.Null(pairs.GetCompatibleProfile(new TranslationOptions("fr", "en", "12")));
        }

        [Fact]
        public void TranslationFormatTellsCapabilityAndExtension()
        {
            var capability = new TranslationFormatCapability { InputMimetype = "text/html", OutputMimetype = "text/plain" };
            var format = new TranslationFormat(".html", capability, ".txt");

            Assert.True(format.CanBeUSed);
            // The input extension .html and the output extension .txt differ, so the extension is
            // not kept; with .docx on both sides it is kept, and the lack of a capability makes
            // that format unusable.
            Assert.False(format.PreserveExtension);
            Assert.True(new TranslationFormat(".docx", null, ".docx").PreserveExtension);
            Assert.False(new TranslationFormat(".docx", null, ".docx").CanBeUSed);
        }

        [Fact]
        public void FeedbackIdRaisesFeedbackSendt()
        {
            var feedback = new TranslationFeedback("hello", "bonjour");
            object sender = null;
            feedback.FeedbackSendt += (s, e) => sender = s;

            // A single call is expected both to store the id and to raise FeedbackSendt with the
            // feedback itself as the sender.
            feedback.SetFeedbackId("42");

            Assert.Same(feedback, sender);
            Assert.Equal("42", feedback.FeedbackId);
        }

        [Fact]
        public void ProfileTellsWhenItsNameChanges()
        {
            var profile = new Profile { Name = "General" };
            var changed = new List<string>();
            profile.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            // Setting the name it already has raises nothing, so only the change to Legal is
            // reported, once.
            profile.Name = "General";
            profile.Name = "Legal";

            Assert.Equal(new[] { nameof(Profile.Name) }, changed);
        }
    }
}
