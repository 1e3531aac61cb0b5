/*
 * Collects escaped name=value parameters and joins them with '&'; null values are skipped, and an
 * array adds the name once for each value.
 */
using System;
using System.Collections.Generic;

namespace FENRAVO.Common.APIService
{
    /// <summary>
    /// Builds the name=value parameters of a query string
    /// </summary>
    public class QueryStringFormatter
    {
        private readonly List<string> mParameters = new List<string>();

        public void Add(string name, string value)
        {
            if (value != null)
            {
                // Both parts are escaped, so Add("q", "a b") stores q=a%20b.
                mParameters.Add(Uri.EscapeDataString(name) + "=" + Uri.EscapeDataString(value));
            }
        }

        public void Add(string name, string[] values)
        {
            if (values != null)
            {
                foreach (var value in values)
                {
                    Add(name, value);
                }
            }
        }

        public override string ToString()
        {
            // No leading '&' or '?' is added, and with no parameters the result is an empty
            // string.
            return string.Join("&", mParameters);
        }
    }
}
