/*
 * Exception type for Translation API errors; its three constructors hand nothing, a message, or a
 * message with an inner exception straight to the APIException base.
 */
namespace FENRAVO.TranslationAPI
{
    using System;
    using FENRAVO.Common.APIService;

    /// <summary>
    /// Error returned while using Translation API
    /// </summary>
    public class TranslationAPIException : APIException
    {
        public TranslationAPIException()
            :base() { }

        public TranslationAPIException(string message)
            :base (message) { }

        public TranslationAPIException(string message, Exception innerException)
            :base (message, innerException) { }
    }
}
