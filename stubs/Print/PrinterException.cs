// Replacement for the maker's Torlafen.Print library: the error of a printer that cannot be used.
using System;

namespace Torlafen.Print
{
    /// <summary>
    /// Thrown when a printer does not answer or refuses an operation.
    /// </summary>
    public class PrinterException : Exception
    {
        public PrinterException(string message) : base(message)
        {
        }
    }
}
