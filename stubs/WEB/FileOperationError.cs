// Replacement for the maker's Torlafen.WEB library: why a file operation failed.
namespace Torlafen.WEB
{
    /// <summary>
    /// The kind of failure a download or extraction reports.
    /// </summary>
    public enum FileOperationError
    {
        None,
        Network,
        Disk
    }
}
