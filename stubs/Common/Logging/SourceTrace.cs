// Replacement for the maker's Torlafen.Common.Logging library: the trace a caller hands in.
using System.Diagnostics;

namespace Torlafen.Common.Logging
{
    /// <summary>
    /// An ITrace that writes each message to its TraceSource.
    /// </summary>
    public class SourceTrace : ITrace
    {
        public SourceTrace(TraceSource traceSource)
        {
            TraceSource = traceSource;
        }

        public TraceSource TraceSource { get; }

        public void Info(string message) => TraceSource.TraceEvent(TraceEventType.Information, 0, message);

        public void Warning(string message) => TraceSource.TraceEvent(TraceEventType.Warning, 0, message);

        public void Error(string message) => TraceSource.TraceEvent(TraceEventType.Error, 0, message);
    }
}
