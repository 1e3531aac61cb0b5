/*
 * Holds an immutable pairing of source and target language codes, an optional profile id and an
 * evaluation status. The three-argument constructor starts at NotEvaluated, and the copy
 * constructor replaces only the status; both lead into one constructor that validates the language
 * codes. Equality and hashing cover all four values, so options that differ only in status are not
 * equal. ToString gives a compact "source>target" form, and an extension method tells whether both
 * codes match.
 */
using System;
using System.Diagnostics;

namespace FENRAVO.TranslationAPI
{
    /// <summary>
    /// Describes how we will translate things
    /// </summary>
    [DebuggerDisplay("{" + nameof(ToString) + "()}")]
    public class TranslationOptions
    {
        public TranslationOptionsStatus Status { get; }

        /// <summary>
        /// Source language short code, ex: <code>fre</code>
        /// </summary>
        public string SourceLanguage { get; }

        /// <summary>
        /// Target language short code, ex: <code>eng</code>
        /// </summary>
        public string TargetLanguage { get; }

        /// <summary>
        /// <para>Optional back-end profile identifier.</para>
        /// <para>Remarks:</para>
        /// <para>It is mandatory if many profiles are available for the given language pair.</para>
        /// <para>Values found in <see cref="ITranslationAPI.GetPropertiesAsync"/> of the matching language pair.</para>
        /// </summary>
        public string ProfileId { get; }

        /// <summary>
        /// translationOptions must be non-null, because its values are read before the main
        /// constructor runs; the result is a copy with only Status replaced.
        /// </summary>
        public TranslationOptions(
            TranslationOptions translationOptions, 
            TranslationOptionsStatus newStatus)
            : this(newStatus, translationOptions.SourceLanguage, translationOptions.TargetLanguage, translationOptions.ProfileId)
        {
            
        }

        public TranslationOptions(string sourceLanguage, string targetLanguage, string profileId) 
            :this(TranslationOptionsStatus.NotEvaluated, sourceLanguage, targetLanguage, profileId)
        {
        }

        /// <summary>
        /// A null code throws ArgumentNullException and an empty or whitespace one throws
        /// ArgumentException, with source checked before target; profileId is stored unchecked and
        /// may be null or empty.
        /// </summary>
        public TranslationOptions(TranslationOptionsStatus status, string sourceLanguage, string targetLanguage, string profileId)
        {
            if (sourceLanguage == null)
            {
                throw new ArgumentNullException(nameof(sourceLanguage));
            }

            if (string.IsNullOrWhiteSpace(sourceLanguage))
            {
                throw new ArgumentException("Cannot be empty", nameof(sourceLanguage));
            }
            if (targetLanguage == null)
            {
                throw new ArgumentNullException(nameof(targetLanguage));
            }

            if (string.IsNullOrWhiteSpace(targetLanguage))
            {
                throw new ArgumentException("Cannot be empty", nameof(targetLanguage));
            }

            Status = status;
            SourceLanguage = sourceLanguage;
            TargetLanguage = targetLanguage;
            ProfileId = profileId;
        }

        protected bool Equals(TranslationOptions other)
        {
            // string.Equals here is ordinal and case-sensitive, so "eng" and "ENG" differ.
            return Status == other.Status 
                && string.Equals(SourceLanguage, other.SourceLanguage)
                && string.Equals(TargetLanguage, other.TargetLanguage)
                && string.Equals(ProfileId, other.ProfileId);
        }

        public override int GetHashCode()
        {
            // unchecked lets the multiply-by-397 steps wrap on overflow instead of throwing; each
            // field is folded in order, and a null string counts as 0.
            unchecked
            {
                var hashCode = SourceLanguage?.GetHashCode() ?? 0;
                hashCode = (hashCode * 397) ^ (TargetLanguage?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ (ProfileId?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ Status.GetHashCode();
                return hashCode;
            }
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Requiring the exact runtime type keeps an instance of a derived class from ever
            // equalling a base one.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((TranslationOptions) obj);
        }

        public override string ToString()
        {
            // A whitespace-only profile id is treated as absent: fre, eng with a null profile
            // gives "fre>eng", while profile p1 gives "fre>eng ProfileId:p1".
            if (string.IsNullOrWhiteSpace(ProfileId))
            {
                return $"{SourceLanguage}>{TargetLanguage}";
            }
            else
            {
                return $"{SourceLanguage}>{TargetLanguage} ProfileId:{ProfileId}";
            }
        }
    }

    public static class TranslationOptionsExtensions
    {
        public static bool SourceEqualTarget(this TranslationOptions @this)
        {
            // The comparison is ordinal, so "eng" against "ENG" returns false.
            return string.Equals(@this.SourceLanguage, @this.TargetLanguage);
        }
    }
}
