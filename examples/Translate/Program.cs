// Lists the language pairs of a translation back end, then translates texts through ITranslationAPI:
// dotnet run --project examples/Translate -- <server address> <source> <target> <text>...
using FENRAVO.Common.APIService;
using FENRAVO.TranslationAPI;

namespace Translate
{
    public static class Program
    {
        public static async Task<int> Main(string[] args)
        {
            // Needs the address, source, target and at least one text; with fewer it prints the
            // usage and returns 2, apart from 1 for a refused request and 0 for success.
            if (args.Length < 4)
            {
                Console.Error.WriteLine("usage: Translate <server address> <source> <target> <text>...");
                return 2;
            }

            // No key is given, so only the address from the command line reaches the settings.
            var service = new TranslationAPIService(new ServerSettings(args[0], null));
            try
            {
                foreach (var pair in await service.GetPropertiesAsync(CancellationToken.None, ProfilesSort.ById))
                {
                    // A pair whose Profiles is null prints with an empty list after the colon
                    // instead of failing.
                    var profiles = pair.Profiles?.Select(profile => $"{profile.Id} {profile.Name}") ?? Enumerable.Empty<string>();
                    Console.WriteLine($"{pair.Source}>{pair.Target}: {string.Join(", ", profiles)}");
                }

                // Set before the interface call, which takes only the texts and a token, so source
                // and target reach it through the service's state.
                service.TranslationOptions = new TranslationOptions(args[1], args[2], null);
                ITranslationAPI api = service;
                var texts = args.Skip(3).ToArray();
                var translations = await api.TranslateAsync(texts, CancellationToken.None);
                // Matches each input to the answer at the same index, relying on the answer having
                // at least as many entries as there are texts.
                for (int i = 0; i < texts.Length; i++)
                {
                    Console.WriteLine($"{texts[i]} -> {translations[i]}");
                }
                return 0;
            }
            catch (APIException ex)
            {
                // Only APIException is caught here; any other exception leaves Main.
                Console.Error.WriteLine($"The back end refused: {ex.Message}");
                return 1;
            }
        }
    }
}
