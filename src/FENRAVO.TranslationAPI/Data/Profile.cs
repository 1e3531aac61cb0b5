/*
 * Describes one back-end translation profile as read from JSON: an id, optional privacy and
 * deactivation flags, and a display name that notifies listeners when it changes.
 */
using System.Diagnostics;
using System.Runtime.Serialization;
using FENRAVO.Common;

namespace FENRAVO.TranslationAPI.Data
{
    [DataContract]
    [DebuggerDisplay("id:{Id} name:{Name}")]
    public class Profile : NotifyPropertyChangedBase
    {
        [DataMember(Name = "id")]
        public string Id { get; set; }

        [DataMember(Name = "private")]
        public bool? Private { get; set; }

        [DataMember(Name = "deactivated")]
        public bool? Deactivated { get; set; }

        private string mName;
        [DataMember(Name = "name")]
        public string Name
        {
            get { return mName; }
            set
            {
                if (mName == value)
                {
                    return;
                }
                mName = value;
                RaisePropertyChanged(nameof(Name));
            }
        }
    }
}
