namespace FENRAVO.TranslationAPI
{
    using System.Collections.Generic;
    using FENRAVO.TranslationAPI.Data;

    /// <summary>
    /// Provides additional methods to the API Client
    /// </summary>
    public static class LanguagePairsWithProfilesExtensions
    {
        /// <summary>
        /// Returns the item that match with the sourceLanguageCode 
        /// and targetLanguageCode specified
        /// </summary>
        /// <param name="languagePairsWithProfiles">Availables pair/profiles</param>
        /// <param name="sourceLanguageCode">Source langauge code to search</param>
        /// <param name="targetLanguageCode">Target langauge code to search</param>
        /// <returns>Return an array of available profiles</returns>
        public static LanguagePairWithProfiles GetCompatiblePair(this IEnumerable<LanguagePairWithProfiles> languagePairsWithProfiles, string sourceLanguageCode, string targetLanguageCode)
        {
            // A blank or whitespace code can never match, so null is returned without scanning the
            // pairs.
            if (string.IsNullOrWhiteSpace(sourceLanguageCode) || string.IsNullOrWhiteSpace(targetLanguageCode))
            {
                return null;
            }

            if (languagePairsWithProfiles != null)
            {
                foreach (var pair in languagePairsWithProfiles)
                {
                    // Plain == is an ordinal, case-sensitive comparison; the first matching pair
                    // wins and later duplicates are ignored.
                    if (pair.Source == sourceLanguageCode &&
                        pair.Target == targetLanguageCode)
                    {
                        return pair;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Looks up the requested ProfileId inside the matching pair; translationOptions must not
        /// be null, or this throws.
        /// </summary>
        public static Data.Profile GetCompatibleProfile(this IEnumerable<LanguagePairWithProfiles> languagePairsWithProfiles, TranslationOptions translationOptions)
        {
            var languagePair = GetCompatiblePair(languagePairsWithProfiles, translationOptions.SourceLanguage, translationOptions.TargetLanguage);
            // Without a ProfileId nothing can match, so null even when the pair exists.
            if (languagePair == null || translationOptions.ProfileId == null)
            {
                return null;
            }

            foreach (var profile in languagePair.Profiles)
            {
                if (profile.Id == translationOptions.ProfileId)
                {
                    return profile;
                }
            }

            return null;
        }
    }
}
