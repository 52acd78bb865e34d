// Stand-in for the Windows print spooler, a host: the print queues of this PC, in memory.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Torlafen.Print
{
    /// <summary>
    /// The one spooler of this PC, holding its print queues.
    /// </summary>
    public class PrintSpooler : ISystemInformation
    {
        private readonly List<PrintQueue> _queues = new List<PrintQueue>();

        private PrintSpooler()
        {
        }

        public static PrintSpooler Local { get; } = new PrintSpooler();

        public IReadOnlyList<PrintQueue> PrintQueues
        {
            get
            {
                lock (_queues)
                {
                    return _queues.ToList();
                }
            }
        }

        /// <summary>
        /// Printer names are unique on a PC, whatever their case.
        /// </summary>
        internal void AddQueue(PrintQueue queue)
        {
            lock (_queues)
            {
                if (_queues.Any(q => string.Equals(q.Name, queue.Name, StringComparison.OrdinalIgnoreCase)))
                {
                    throw new InvalidOperationException($"A printer named {queue.Name} is already installed.");
                }
                _queues.Add(queue);
            }
        }
    }
}
