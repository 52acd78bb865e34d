// Replacement for the maker's Torlafen.Print library: the status a printer reports.
namespace Torlafen.Print
{
    /// <summary>
    /// Whether a printer is ready for its operator.
    /// </summary>
    public enum SystemStatus
    {
        Offline,
        OperatorPresent
    }
}
