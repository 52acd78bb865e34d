// Replacement for the maker's Torlafen.Zoho library: the stages of a software install.
namespace Torlafen.Zoho
{
    /// <summary>
    /// The events a software install reports.
    /// </summary>
    public enum InstallSoftwareEvent
    {
        Installing,
        Installed,
        Complete,
        Error,
        Cancelled
    }
}
