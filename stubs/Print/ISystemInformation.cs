// Replacement for the maker's Torlafen.Print library: what the installer reads of this PC.
using System.Collections.Generic;

namespace Torlafen.Print
{
    /// <summary>
    /// This PC's print queues.
    /// </summary>
    public interface ISystemInformation
    {
        IReadOnlyList<PrintQueue> PrintQueues { get; }
    }
}
