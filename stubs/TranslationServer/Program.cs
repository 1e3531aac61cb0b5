// A stand-in of the FENRAVO translation back end, which can't be had here: it answers the routes that the SDK's
// TranslationAPIService calls, computing its answers from the language pairs, profiles, formats and glossaries of
// data.json. It translates word by word through the pair's glossary and errs as the back end would.
using System.Text.Json;

namespace TranslationServer
{
    public record ProfileData(string Id, string Name, string Source, string Target, bool Private, bool Deactivated);

    public record FormatData(string InputMimetype, string OutputMimetype);

    public record ServerData(string Version, FormatData[] Formats, ProfileData[] Profiles, Dictionary<string, Dictionary<string, string>> Glossaries);

    public record TranslateRequest(string Source, string Target, string Profile, string[] Inputs);

    public static class Server
    {
        public static void Main(string[] args)
        {
            Build(args).Run();
        }

        public static WebApplication Build(string[] args)
        {
            var app = WebApplication.CreateBuilder(args).Build();
            using var stream = typeof(Server).Assembly.GetManifestResourceStream("data.json");
            var data = JsonSerializer.Deserialize<ServerData>(stream, JsonSerializerOptions.Web);
            var feedbackCount = 0;

            app.MapGet("translation/apiVersion", () => new { version = data.Version });
            app.MapGet("translation/profile", () => new
            {
                profiles = data.Profiles.Select(profile => new { profile.Id, profile.Name, profile.Source, profile.Target, profile.Deactivated })
            });
            app.MapGet("translation/supportedLanguages", (string source, string target) => new
            {
                languagePairs = data.Profiles
                    .Where(profile => (source == null || profile.Source == source) && (target == null || profile.Target == target))
                    .GroupBy(profile => (profile.Source, profile.Target))
                    .Select(pair => new { source = pair.Key.Source, target = pair.Key.Target, profiles = pair.Select(profile => new { profile.Id, profile.Private }) })
            });
            app.MapGet("translation/supportedFormats", () => new { formats = data.Formats });
            app.MapPost("detect/language", (TranslateRequest request) => new
            {
                outputs = request.Inputs.Select(input => Detect(data, input)).Select(detected => new { detectedLanguage = detected.Language, detectedLanguageConfidence = detected.Confidence })
            });
            app.MapPost("translate", (TranslateRequest request) =>
            {
                if (request.Source != "auto" && !data.Glossaries.ContainsKey(request.Source + ">" + request.Target))
                {
                    return Error($"Unknown language pair {request.Source}>{request.Target}");
                }
                if (request.Profile != null && !data.Profiles.Any(profile => profile.Id == request.Profile && !profile.Deactivated
                    && profile.Target == request.Target && (request.Source == "auto" || profile.Source == request.Source)))
                {
                    return Error($"Unknown profile {request.Profile} for {request.Source}>{request.Target}");
                }
                return Results.Json(new { outputs = request.Inputs.Select(input => Translate(data, input, request.Source, request.Target)) });
            });
            app.MapPost("translation/feedback/add", (JsonElement feedback) => new { feedbackId = Interlocked.Increment(ref feedbackCount).ToString() });
            app.MapPost("filter/import", async (HttpRequest request, string source) =>
            {
                if (string.IsNullOrEmpty(source))
                {
                    return Error("filter/import needs a source language");
                }
                var document = new MemoryStream();
                await request.Body.CopyToAsync(document);
                return Results.Bytes(document.ToArray(), request.ContentType ?? "application/octet-stream");
            });
            return app;
        }

        private static IResult Error(string message)
        {
            return Results.Json(new { error = message }, statusCode: StatusCodes.Status400BadRequest);
        }

        private static string[] Words(string text)
        {
            return (text ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// The source language whose glossaries know most of the text's words, with the share that they know
        /// </summary>
        private static (string Language, double Confidence) Detect(ServerData data, string text)
        {
            var words = Words(text);
            var best = data.Glossaries
                .GroupBy(glossary => glossary.Key.Split('>')[0])
                .Select(language => (Language: language.Key, Known: words.Count(word => language.Any(glossary => glossary.Value.ContainsKey(word.ToLowerInvariant())))))
                .MaxBy(language => language.Known);
            return best.Known == 0 ? ("und", 0) : (best.Language, (double)best.Known / words.Length);
        }

        private static object Translate(ServerData data, string input, string source, string target)
        {
            if (Words(input).Length == 0)
            {
                return new { error = "Cannot translate an empty text" };
            }
            var (language, confidence) = source == "auto" ? Detect(data, input) : (source, 1.0);
            if (!data.Glossaries.TryGetValue(language + ">" + target, out var glossary))
            {
                return new { error = $"Cannot translate from {language} to {target}" };
            }
            var output = string.Join(' ', Words(input).Select(word => glossary.GetValueOrDefault(word.ToLowerInvariant(), word)));
            return new { output, detectedLanguage = language, detectedLanguageConfidence = confidence };
        }
    }
}
