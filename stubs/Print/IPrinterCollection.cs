// Replacement for the maker's Torlafen.Print library: the printers this PC can reach.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Torlafen.Print
{
    /// <summary>
    /// Keeps the reachable printers and tells when one comes or goes.
    /// </summary>
    public interface IPrinterCollection
    {
        event EventHandler<ITorlafenPrinter> PrinterAdded;

        event EventHandler<ITorlafenPrinter> PrinterRemoved;

        IEnumerable<ITorlafenPrinter> GetCollection();

        Task RefreshUsbPrintersAsync();
    }
}
