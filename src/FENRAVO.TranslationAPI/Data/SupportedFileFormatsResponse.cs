/*
 * Holds the reply listing the file formats the service can translate, read from JSON "formats".
 */
using System.Runtime.Serialization;
using FENRAVO.Common.APIService;
using FENRAVO.Common.APIService.Data;

namespace FENRAVO.TranslationAPI.Data
{
    [DataContract]
    public class SupportedFileFormatsResponse : WarningError
    {
        [DataMember(Name = "formats")]
        public TranslationFormatCapability[] FileFormats;
    }
}
