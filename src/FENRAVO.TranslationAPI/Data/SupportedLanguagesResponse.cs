/*
 * Holds the reply listing supported language pairs, where each pair extends LanguagePair with the
 * profiles available for it under "profiles".
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using FENRAVO.Common;
using FENRAVO.Common.APIService.Data;

namespace FENRAVO.TranslationAPI.Data
{
    [DataContract]
    public class LanguagePairWithProfiles : LanguagePair
    {
        [DataMember(Name = "profiles")]
        public Profile[] Profiles { get; set; }
    }

    [DataContract]
    public class SupportedLanguagesResponse : WarningError
    {
        [DataMember(Name = "languagePairs")]
        public List<LanguagePairWithProfiles> LanguagePairs;
    }
}
