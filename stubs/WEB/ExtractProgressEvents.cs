// Replacement for the maker's Torlafen.WEB library: the stages of an extraction.
namespace Torlafen.WEB
{
    /// <summary>
    /// The events an extraction reports.
    /// </summary>
    public enum ExtractProgressEvents
    {
        Initializing,
        Started,
        Reporting,
        Cancelled,
        Error,
        Finished
    }
}
