using System.Runtime.Serialization;

namespace FENRAVO.Common.APIService.Data
{
    /// <summary>
    /// Base of every response: the back end's error, if any
    /// </summary>
    [DataContract]
    public class WarningError
    {
        [DataMember(Name = "error")]
        public string Error;
    }
}
