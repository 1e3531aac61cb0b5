/*
 * Exception type that carries a back end's error message; APIServiceBase throws it for a failed
 * status or an error field, and the Translate example catches it apart from other failures.
 */
using System;

namespace FENRAVO.Common.APIService
{
    /// <summary>
    /// Error returned by a back end
    /// </summary>
    public class APIException : Exception
    {
        public APIException()
        {
        }

        public APIException(string message)
            : base(message)
        {
        }

        public APIException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
