/*
 * Holds the version string from a service reply, read and written as JSON "version".
 */
using System.Runtime.Serialization;
using FENRAVO.Common.APIService.Data;

namespace FENRAVO.TranslationAPI.Data
{
    [DataContract]
    public class APIVersionResponse : WarningError
    {
        [DataMember(Name = "version")]
        public string Version;
    }
}
