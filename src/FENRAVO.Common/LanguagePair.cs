/*
 * Data contract for one source and target language pair, plus an extension that groups pairs by
 * target into arrays of sources.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace FENRAVO.Common
{
    [DataContract]
    public class LanguagePair
    {
        [DataMember(Name = "source")]
        public string Source { get; set; }

        [DataMember(Name = "target")]
        public string Target { get; set; }
    }

    public static class LanguagePairExtensions
    {
        /// <summary>
        /// Maps each target language to the source languages that translate into it
        /// </summary>
        public static Dictionary<string, string[]> GetSourcesByTarget(this IEnumerable<LanguagePair> languagePairs)
        {
            // Groups and sources keep input order, and duplicates repeat: (en,fr),(de,fr),(en,es)
            // gives fr→[en,de], es→[en]; a null target makes ToDictionary throw.
            return languagePairs.GroupBy(pair => pair.Target)
                .ToDictionary(pairs => pairs.Key, pairs => pairs.Select(pair => pair.Source).ToArray());
        }
    }
}
