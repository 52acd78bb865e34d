// Replacement for the maker's Torlafen.Print library: a printer reached over one connection.
using System;
using System.Threading.Tasks;
using Torlafen.Print.Connection;

namespace Torlafen.Print
{
    /// <summary>
    /// A printer as the installer sees it through its connection.
    /// </summary>
    public interface ITorlafenPrinter
    {
        event EventHandler<bool> OnlineStatusChanged;

        PrinterApi Connection { get; }

        bool IsOnline { get; }

        /// <summary>
        /// Polls the printer until it reports the status, or the timeout passes; true when it did.
        /// </summary>
        Task<bool> WaitForStatusAsync(SystemStatus status, double timeoutMs, int pollIntervalMs);
    }
}
