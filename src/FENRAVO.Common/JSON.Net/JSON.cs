/*
 * Turns any object into a JSON string using Json.NET's default settings.
 */
using Newtonsoft.Json;

namespace FENRAVO.Common.JSON.Net
{
    public static class JSON
    {
        public static string ToJSON(object value)
        {
            return JsonConvert.SerializeObject(value);
        }
    }
}
