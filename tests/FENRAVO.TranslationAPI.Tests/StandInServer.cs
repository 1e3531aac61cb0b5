/*
 * Starts the server of Server.Build once per test class through xUnit's IAsyncLifetime and makes
 * services that point at it. InitializeAsync has to run before CreateService, because it is what
 * sets mApp.
 */
using System.Linq;
using System.Threading.Tasks;
using FENRAVO.Common.APIService;
using Microsoft.AspNetCore.Builder;
using TranslationServer;
using Xunit;

namespace FENRAVO.TranslationAPI.Tests
{
    /// <summary>
    /// The stand-in back end of stubs/TranslationServer, started in-process on a free loopback port
    /// </summary>
    public sealed class StandInServer : IAsyncLifetime
    {
        private WebApplication mApp;

        public TranslationAPIService CreateService(string basePath = "")
        {
            // After start, the first of the app's URLs holds the port actually bound. The key is
            // arbitrary, since the server checks no key.
            return new TranslationAPIService(new ServerSettings(mApp.Urls.First() + basePath, "test-key"));
        }

        public Task InitializeAsync()
        {
            // Port 0 lets the system choose a free port, and the Warning level keeps request
            // logging out of test output.
            mApp = Server.Build(new[] { "--urls", "http://127.0.0.1:0", "--Logging:LogLevel:Default=Warning" });
            return mApp.StartAsync();
        }

        public async Task DisposeAsync()
        {
            // Stops the server and frees its port once the class's tests are done.
            await mApp.DisposeAsync();
        }
    }
}
