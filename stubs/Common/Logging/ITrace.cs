// Replacement for the maker's Torlafen.Common.Logging library: the trace that components write to.
using System.Diagnostics;

namespace Torlafen.Common.Logging
{
    /// <summary>
    /// Writes a component's messages by level.
    /// </summary>
    public interface ITrace
    {
        TraceSource TraceSource { get; }

        void Info(string message);

        void Warning(string message);

        void Error(string message);
    }
}
