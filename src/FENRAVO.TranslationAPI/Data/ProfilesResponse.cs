/*
 * Models a reply that lists profiles: the container carries a "profiles" array, and each entry
 * gives the profile's id, name, source and target languages, a deactivation flag and a
 * string-to-string localization table.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using FENRAVO.Common.APIService.Data;

namespace FENRAVO.TranslationAPI.Data
{
    [DataContract]
    public class ProfileResponse
    {
        [DataMember(Name = "localization")]
        public Dictionary<string, string> Localization;

        [DataMember(Name = "name")]
        public string Name;

        [DataMember(Name = "id")]
        public string Id { get; set; }

        [DataMember(Name = "source")]
        public string Source { get; set; }

        /// <summary>
        /// Nullable, so a missing value stays distinct from false.
        /// </summary>
        [DataMember(Name = "deactivated")]
        public bool? Deactivated { get; set; }

        [DataMember(Name = "target")]
        public string Target { get; set; }
    }

    [DataContract]
    public class ProfilesResponse : WarningError
    {
        [DataMember(Name = "profiles")]
        public ProfileResponse[] Profiles;
    }
}
