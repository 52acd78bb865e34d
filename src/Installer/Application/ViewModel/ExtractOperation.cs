/*
 * Tracks archive extraction as one installer step and folds per-entry progress into a single
 * overall percentage. The Started event supplies the package's total size. Later Reporting events
 * record each entry's byte count, and the sum over all entries is divided by that total.
 */
using Torlafen.WEB;

using System;
using System.Collections.Generic;
using System.Linq;

namespace Torlafen.Installer.Application.ViewModel
{
    public class ExtractOperation : Operation, IProgress<ExtractProgress>
    {
        /// <summary>
        /// Holds the latest transferred count for each entry name. A new report for the same entry
        /// replaces its value instead of adding to it, so a report of 100 and then 250 for one
        /// entry counts as 250.
        /// </summary>
        private Dictionary<string, long> BytesTransferredByEntry { get; } = new Dictionary<string, long>();


        public ExtractOperation(int relativeLength) : base("Extract Files", relativeLength)
        {
        }

        public long BytesTransferred => BytesTransferredByEntry.Values.Sum();

        public long TotalBytesToTransfer
        {
            get => _totalBytesToTransfer;
            set
            {
                _totalBytesToTransfer = value;
                OnPropertyChanged(nameof(TotalBytesToTransfer));
            }
        }

        private long _totalBytesToTransfer;

        public void Report(ExtractProgress extractProgress)
        {
            switch (extractProgress.ExtractEvent)
            {
                case ExtractProgressEvents.Initializing:
                    State = ActionState.InProgress;
                    break;
                case ExtractProgressEvents.Started:
                    State = ActionState.InProgress;
                    // The total has to be set here before any Reporting event arrives, because
                    // UpdateProgress divides by it.
                    TotalBytesToTransfer = extractProgress.PackageTotalBytes;
                    break;
                case ExtractProgressEvents.Cancelled:
                    State = ActionState.Cancelled;
                    break;
                case ExtractProgressEvents.Reporting:
                    State = ActionState.InProgress;
                    UpdateProgress(extractProgress);
                    break;
                case ExtractProgressEvents.Error:
                    ErrorMessage = extractProgress.ErrorMessage;
                    State = ActionState.Failed;
                    break;
                case ExtractProgressEvents.Finished:
                    State = ActionState.Finished;
                    break;
                default:
                    break;
            }
        }


        public void UpdateProgress(ExtractProgress progress)
        {
            BytesTransferredByEntry[progress.EntryFileName] = progress.EntryBytesTransferred;
            OnPropertyChanged(nameof(BytesTransferred));

            // Progress is the fraction of package bytes done. For example, entries at 250 and 50
            // bytes against a 1000-byte total give 0.3.
            this.SetProgressPercentage(BytesTransferred / (double) TotalBytesToTransfer, PercentAnimation.StaticRate);
        }
    }
}
