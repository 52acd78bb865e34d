// Replacement for the maker's Torlafen.Common.Logging library: messages for handled exceptions.
using System;

namespace Torlafen.Common.Logging
{
    /// <summary>
    /// Formats an exception that was caught and dealt with, for a trace.
    /// </summary>
    public static class ExceptionMessage
    {
        public static string Handled(Exception exception, string message)
        {
            return $"{message} Handled {exception.GetType().Name}: {exception.Message}";
        }
    }
}
