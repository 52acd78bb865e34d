// Replacement for the maker's Torlafen.Print library: the collection of the registry's printers.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Torlafen.Print.Connection;

namespace Torlafen.Print
{
    /// <summary>
    /// Holds one printer for each connection in its registry; a refresh adds the new ones and
    /// removes the ones unplugged.
    /// </summary>
    public class PrinterCollection : IPrinterCollection
    {
        private readonly List<ConnectedPrinter> _printers = new List<ConnectedPrinter>();

        private PrinterCollection(ConstructorRegistry registry, TraceSource traceSource, RefreshTypes refreshTypes)
        {
            Registry = registry;
            TraceSource = traceSource;
            RefreshTypes = refreshTypes;
        }

        public event EventHandler<ITorlafenPrinter> PrinterAdded;

        public event EventHandler<ITorlafenPrinter> PrinterRemoved;

        private RefreshTypes RefreshTypes { get; }

        private ConstructorRegistry Registry { get; }

        private TraceSource TraceSource { get; }

        public IEnumerable<ITorlafenPrinter> GetCollection()
        {
            lock (_printers)
            {
                return _printers.ToList();
            }
        }

        public Task RefreshUsbPrintersAsync()
        {
            if (!RefreshTypes.HasFlag(RefreshTypes.Manual))
            {
                throw new InvalidOperationException("The collection was not built for manual refresh.");
            }
            IList<PrinterApi> connections = Registry.Connections;
            List<ConnectedPrinter> removed, added;
            lock (_printers)
            {
                removed = _printers.Where(p => !connections.Contains(p.Connection)).ToList();
                added = connections.Where(c => !_printers.Any(p => p.Connection == c)).Select(c => new ConnectedPrinter(c)).ToList();
                _printers.RemoveAll(removed.Contains);
                _printers.AddRange(added);
            }
            foreach (var printer in removed)
            {
                TraceSource?.TraceInformation($"Printer {printer.Connection.Device.SerialNumber} removed.");
                PrinterRemoved?.Invoke(this, printer);
            }
            foreach (var printer in added)
            {
                TraceSource?.TraceInformation($"Printer {printer.Connection.Device.SerialNumber} added.");
                PrinterAdded?.Invoke(this, printer);
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Sets up a PrinterCollection step by step.
        /// </summary>
        public class Builder
        {
            private RefreshTypes _refreshTypes;
            private ConstructorRegistry _registry;
            private TraceSource _traceSource;

            public static Builder FromRegistry(ConstructorRegistry registry)
            {
                return new Builder { _registry = registry };
            }

            public IPrinterCollection Build()
            {
                return new PrinterCollection(_registry, _traceSource, _refreshTypes);
            }

            public Builder WithRefreshType(RefreshTypes refreshTypes)
            {
                _refreshTypes = refreshTypes;
                return this;
            }

            public Builder WithTracing(TraceSource traceSource)
            {
                _traceSource = traceSource;
                return this;
            }
        }
    }
}
