// Replacement for the maker's Torlafen.Print library: how a printer collection is refreshed.
using System;

namespace Torlafen.Print
{
    /// <summary>
    /// Manual allows RefreshUsbPrintersAsync. Periodic is accepted, but this replacement does not
    /// refresh on its own.
    /// </summary>
    [Flags]
    public enum RefreshTypes
    {
        None = 0,
        Manual = 1,
        Periodic = 2
    }
}
