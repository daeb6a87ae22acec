/*
 * Application exception carrying only a message, thrown by OS.CallProcess.
 */
using System;

namespace WeltaVan
{
    public class LudemeException : ApplicationException
    {
        public LudemeException(string message) : base(message)
        {
        }
    }
}
