// Replacement for the maker's Torlafen.Print library: the stages of a driver install.
namespace Torlafen.Print
{
    /// <summary>
    /// The events a driver install reports.
    /// </summary>
    public enum InstallDriverEvent
    {
        InstallingDriver,
        RegisteringDriver,
        RegisteredDriver,
        Error,
        Cancelled,
        Missing
    }
}
