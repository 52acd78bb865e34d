// Replacement for the maker's Torlafen.WEB library: what its extractor reports.
namespace Torlafen.WEB
{
    /// <summary>
    /// One extraction event: the package total, or the bytes written so far for one entry.
    /// </summary>
    public class ExtractProgress
    {
        public ExtractProgress(ExtractProgressEvents extractEvent, long packageTotalBytes = 0, string entryFileName = null, long entryBytesTransferred = 0, string errorMessage = null)
        {
            ExtractEvent = extractEvent;
            PackageTotalBytes = packageTotalBytes;
            EntryFileName = entryFileName;
            EntryBytesTransferred = entryBytesTransferred;
            ErrorMessage = errorMessage;
        }

        public long EntryBytesTransferred { get; }

        public string EntryFileName { get; }

        public string ErrorMessage { get; }

        public ExtractProgressEvents ExtractEvent { get; }

        public long PackageTotalBytes { get; }
    }
}
