/*
 * Data contract holding an input and an output MIME type, read from and written to JSON under the
 * names its DataMember attributes give.
 */
using System.Runtime.Serialization;

namespace FENRAVO.Common.APIService
{
    [DataContract]
    public class TranslationFormatCapability
    {
        [DataMember(Name = "inputMimetype")]
        public string InputMimetype { get; set; }

        [DataMember(Name = "outputMimetype")]
        public string OutputMimetype { get; set; }
    }
}
