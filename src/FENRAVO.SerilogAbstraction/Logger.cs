using System;
using Serilog;

namespace FENRAVO.SerilogAbstraction
{
    /// <summary>
    /// Hands the library's log lines on to Serilog's static Log
    /// </summary>
    public static class Logger
    {
        /// <summary>
        /// Template and values pass unchanged, so Serilog's own template rendering and property
        /// capture apply.
        /// </summary>
        public static void Debug(string messageTemplate, params object[] propertyValues)
        {
            Log.Debug(messageTemplate, propertyValues);
        }

        public static void Error(string message)
        {
            Log.Error(message);
        }

        public static void Error(Exception exception, string message)
        {
            Log.Error(exception, message);
        }
    }
}
