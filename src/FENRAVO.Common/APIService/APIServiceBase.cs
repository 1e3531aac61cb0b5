using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using FENRAVO.Common.APIService.Data;
using Newtonsoft.Json;

namespace FENRAVO.Common.APIService
{
    /// <summary>
    /// Base of the clients of a back end reached over HTTP
    /// </summary>
    public abstract class APIServiceBase
    {
        protected readonly string mServerbaseAdress;
        protected readonly string mKey;

        protected HttpClient Client { get; }

        protected HttpClient PropertiesClient { get; }

        protected APIServiceBase(ServerSettings serverSettings)
        {
            mServerbaseAdress = serverSettings.ServerbaseAdress?.TrimEnd('/');
            mKey = serverSettings.Key;
            Client = new HttpClient();
            PropertiesClient = Client;
        }

        /// <summary>
        /// <code>&lt;base&gt;/&lt;route&gt;?key=&lt;key&gt;</code> followed by the query as it is given, so that callers can append <code>&amp;name=value</code>
        /// </summary>
        protected string GetRequestUri(string route, string query = null)
        {
            return $"{mServerbaseAdress}/{route}?key={Uri.EscapeDataString(mKey ?? string.Empty)}{query}";
        }

        protected HttpRequestMessage CreateRequestMessage(string route, HttpMethod method = null, HttpContent content = null, string extraQuery = null)
        {
            return new HttpRequestMessage(method ?? HttpMethod.Get, GetRequestUri(route, extraQuery)) { Content = content };
        }

        protected HttpRequestMessage CreateJSONRequestMessage<T>(string route, HttpMethod method, T body)
        {
            return CreateRequestMessage(route, method, new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json"));
        }

        /// <summary>
        /// Reads the body into T; throws <see cref="APIException"/> with the back end's error when the status is not a success or T's error is set
        /// </summary>
        protected static async Task<T> ReadAsValidJSONWarningErrorAsync<T>(HttpResponseMessage response) where T : WarningError
        {
            var json = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            T result;
            try
            {
                result = JsonConvert.DeserializeObject<T>(json);
            }
            catch (JsonException) when (!response.IsSuccessStatusCode)
            {
                result = null;
            }

            var error = result?.Error ?? (response.IsSuccessStatusCode ? null : $"{(int)response.StatusCode} {response.ReasonPhrase}");
            if (!string.IsNullOrEmpty(error))
            {
                throw new APIException(error);
            }
            return result;
        }

        /// <summary>
        /// The same as <see cref="ReadAsValidJSONWarningErrorAsync{T}"/>, but null when the status is not a success (a back end that lacks the route)
        /// </summary>
        public static async Task<T> OptionnalReadAsValidJSONWarningErrorAsync<T>(HttpResponseMessage response) where T : WarningError
        {
            if (!response.IsSuccessStatusCode)
            {
                return null;
            }
            return await ReadAsValidJSONWarningErrorAsync<T>(response).ConfigureAwait(false);
        }
    }
}
