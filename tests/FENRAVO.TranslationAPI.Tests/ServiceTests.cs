/*
 * Drives each call of TranslationAPIService against the server that Server.Build makes, shared by
 * the whole class through the StandInServer fixture, and each test makes its own service from it.
 * Expected values follow from data.json and from that server's word-by-word glossary translation,
 * in which unknown words are kept as they are. InvalidProfilePredicate is static and so is shared
 * by every service, which is why the one test that sets it resets it in a finally block.
 */
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using FENRAVO.Common.APIService;
using Xunit;

namespace FENRAVO.TranslationAPI.Tests
{
    /// <summary>
    /// Each job of TranslationAPIService, against the stand-in back end
    /// </summary>
    public class ServiceTests : IClassFixture<StandInServer>
    {
        private readonly StandInServer mServer;
        /// <summary>
        /// No test cancels a call.
        /// </summary>
        private readonly CancellationToken mCt = CancellationToken.None;

        public ServiceTests(StandInServer server)
        {
            mServer = server;
        }

        [Fact]
        public async Task GetAPIVersionGivesTheBackEndVersion()
        {
            // The server answers translation/apiVersion with data.json's version.
            Assert.Equal("1.2.0", await mServer.CreateService().GetAPIVersion(mCt));
        }

        [Fact]
        public async Task ReadingsGiveNullWhenTheBackEndAnswersAnError()
        {
            // Every route then begins with a path the server does not map, so each answer has an
            // error status, and these three reads are expected to give null rather than throw.
            var service = mServer.CreateService("/missing");

            Assert.Null(await service.GetAPIVersion(mCt));
            Assert.Null(await service.GetProfilesAsync(mCt));
            Assert.Null(await service.GetSupportedFormatsAsync(mCt));
        }

        [Fact]
        public async Task GetProfilesAsyncListsTheProfiles()
        {
            var profiles = await mServer.CreateService().GetProfilesAsync(mCt);

            Assert.Equal(6, profiles.Length);
            Assert.Contains(profiles, profile => profile.Id == "3" && profile.Name == "Legal" && profile.Source == "en" && profile.Target == "fr");
        }

        [Fact]
        public async Task GetPropertiesAsyncMergesFiltersSortsAndInjectsAuto()
        {
            var service = mServer.CreateService();
            // Profiles named Medical are expected to be left out of the pairs that
            // GetPropertiesAsync builds.
            TranslationAPIService.InvalidProfilePredicate = profile => profile.Name == "Medical";
            try
            {
                var pairs = await service.GetPropertiesAsync(mCt, ProfilesSort.ById);

                // The order 3 then 12 is numeric, since ordinal text order would put 12 first.
                Assert.Equal(new[] { "3:Legal", "12:General" }, pairs.GetCompatiblePair("en", "fr").Profiles.Select(profile => profile.Id + ":" + profile.Name));
                // A pair with source auto is expected to be added for each target, in the order
                // fr, en, de.
                Assert.Equal(new[] { "fr", "en", "de" }, pairs.Where(pair => pair.Source == "auto").Select(pair => pair.Target));
                Assert.Equal("1.2.0", service.ServerVersion);
                // CreateService leaves CanTranslateFileAsync null in the settings, so the service
                // must decide it from the server version it has just read, 1.2.0.
                Assert.True(service.CanTranslateFileAsync);

                TranslationAPIService.InvalidProfilePredicate = null;
                // Giving both languages narrows the result to one pair, which Single checks.
                pairs = await service.GetPropertiesAsync(mCt, ProfilesSort.ByPrivacyThenById, injectSourceAuto: false, srcLang: "en", tgtLang: "fr");

                // Here privacy decides before the id, so the order differs from the ById order
                // above.
                Assert.Equal(new[] { "10", "12", "3" }, pairs.Single().Profiles.Select(profile => profile.Id));
            }
            finally
            {
                TranslationAPIService.InvalidProfilePredicate = null;
            }
        }

        [Fact]
        public async Task GetSupportedFormatsAsyncListsTheFormats()
        {
            var formats = await mServer.CreateService().GetSupportedFormatsAsync(mCt);

            Assert.Contains(formats, format => format.InputMimetype == "text/html" && format.OutputMimetype == "text/html");
        }

        [Fact]
        public async Task LanguageDetectAsyncDetectsOneTextOrSeveral()
        {
            var service = mServer.CreateService();

            Assert.Equal("fr", await service.LanguageDetectAsync("le chat est noir", mCt));
            // The array form is expected to give one language per text, in input order.
            Assert.Equal(new[] { "en", "fr" }, await service.LanguageDetectAsync(new[] { "the black cat", "bonjour monde" }, mCt));
        }

        [Fact]
        public async Task TranslateAsyncTranslatesOrThrows()
        {
            var service = mServer.CreateService();
            var enFr = new TranslationOptions("en", "fr", "12");

            // Each word goes through the en>fr glossary on its own and is lowercased first.
            Assert.Equal("bonjour le monde", await service.TranslateAsync(enFr, "hello the world", mCt));
            Assert.Equal(new[] { "le chat", "noir" }, await service.TranslateAsync(enFr, new[] { "the cat", "black" }, mCt));
            // With equal source and target, the text is expected to come back unchanged.
            Assert.Equal("hello", await service.TranslateAsync(new TranslationOptions("en", "en", null), "hello", mCt));
            // The server returns an error object inside outputs with a success status for a blank
            // text, and the service is expected to raise TranslationAPIException for it.
            await Assert.ThrowsAsync<TranslationAPIException>(() => service.TranslateAsync(enFr, " ", mCt));
            // An unknown pair makes the server answer 400 with an error field, and the test
            // expects that text in the APIException's message.
            var error = await Assert.ThrowsAsync<APIException>(() => service.TranslateAsync(new TranslationOptions("en", "xx", null), "hello", mCt));
            Assert.Contains("Unknown language pair", error.Message);
        }

        [Fact]
        public async Task TranslateExAsyncGivesTheDetectedLanguage()
        {
            // With source auto, the server detects the language of the text before it translates.
            var result = await mServer.CreateService().TranslateExAsync(new TranslationOptions("auto", "en", null), "le chat zz", mCt);

            Assert.Equal("the cat zz", result.Output);
            Assert.Equal("fr", result.DetectedLanguage);
            // Detect divides the words some fr glossary knows by all the words: "le" and "chat"
            // are known and "zz" is not, giving 2/3, compared to 3 decimal places.
            Assert.Equal(2.0 / 3, result.DetectedLanguageConfidence, 3);
        }

        [Fact]
        public async Task SendfeedbackAsyncGivesTheFeedbackId()
        {
            var feedback = new TranslationFeedback("hello", "bonjour") { TranslationOptions = new TranslationOptions("en", "fr", null) };

            // The server numbers feedback with a counter shared across requests, and other tests
            // may send feedback first, so only a non-empty id is checked.
            Assert.False(string.IsNullOrEmpty(await mServer.CreateService().SendfeedbackAsync(feedback, mCt)));
        }

        [Fact]
        public async Task FilterImportAsyncSendsTheDocumentOrThrows()
        {
            var service = mServer.CreateService();

            // The server sends the request body back with its content type, so the same markup is
            // read back out.
            using (var imported = await service.FilterImportAsync(new MemoryStream(Encoding.UTF8.GetBytes("<p>hello</p>")), "en", mCt, new[] { "keepTags" }))
            {
                Assert.Equal("<p>hello</p>", new StreamReader(imported).ReadToEnd());
            }
            // A null source makes filter/import answer 400 with an error, expected to surface as
            // APIException.
            await Assert.ThrowsAsync<APIException>(() => service.FilterImportAsync(new MemoryStream(), null, mCt));
        }

        [Fact]
        public async Task ITranslationAPITranslatesAndSendsFeedbackWithTheOptionsSetOnce()
        {
            var service = mServer.CreateService();
            // The options are set once on the service, and the ITranslationAPI members below are
            // expected to use them without being passed any.
            service.TranslationOptions = new TranslationOptions("fr", "en", "5");
            ITranslationAPI api = service;

            Assert.True(api.CanTranslate);
            Assert.Equal("hello world", await api.TranslateAsync("bonjour monde", mCt));
            Assert.Equal(new[] { "the cat", "black" }, await api.TranslateAsync(new[] { "le chat", "noir" }, mCt));

            var feedback = new TranslationFeedback("le chat", "the cat") { TranslationOptions = api.TranslationOptions };
            string sentId = null;
            feedback.FeedbackSendt += (sender, e) => sentId = ((TranslationFeedback)sender).FeedbackId;
            // The returned id is expected to be the same one already set on the feedback when
            // FeedbackSendt fires.
            var feedbackId = await api.SendFeedbackAsync(feedback);

            Assert.False(string.IsNullOrEmpty(feedbackId));
            Assert.Equal(feedbackId, sentId);
        }
    }
}
