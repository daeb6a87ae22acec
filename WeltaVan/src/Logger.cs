/*
 * Turns messages into text and passes them to the replaceable OnLog callback. Exceptions are
 * logged with the name of their throwing method when known, and null is logged as "null".
 */
using System;

namespace WeltaVan
{
    public static class Logger
    {
        public static void Log(object message)
        {
            if (message == null)
            {
                Log("null");
                return;
            }
            var exception = message as Exception;
            if (exception != null)
            {
                Log("{0} {1}".FormatX(exception, exception.TargetSite?.Name));
                return;
            }
            Log(message.ToString());
        }

        public static void Log(string message)
        {
            OnLog(message);
        }

        /// <summary>
        /// Assign a handler to receive messages; by default they are discarded.
        /// </summary>
        public static Action<string> OnLog = (s) => { };
    }
}
