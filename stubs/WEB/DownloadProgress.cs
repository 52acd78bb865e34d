// Replacement for the maker's Torlafen.WEB library: what its downloader reports.
namespace Torlafen.WEB
{
    /// <summary>
    /// One download event with its byte counts, or its error.
    /// </summary>
    public class DownloadProgress
    {
        public DownloadProgress(EventType downloadEvent, long bytesDownloaded = 0, long totalBytes = 0, FileOperationError error = FileOperationError.None, string errorMessage = null)
        {
            DownloadEvent = downloadEvent;
            BytesDownloaded = bytesDownloaded;
            TotalBytes = totalBytes;
            Error = error;
            ErrorMessage = errorMessage;
        }

        public enum EventType
        {
            Started,
            Reporting,
            Cancelled,
            Error,
            Finished
        }

        public long BytesDownloaded { get; }

        public EventType DownloadEvent { get; }

        public FileOperationError Error { get; }

        public string ErrorMessage { get; }

        /// <summary>
        /// On the 0 to 1 scale; 0 while the total is unknown.
        /// </summary>
        public double PercentDownloaded => TotalBytes > 0 ? BytesDownloaded / (double)TotalBytes : 0;

        public long TotalBytes { get; }
    }
}
