/*
 * Turns download progress reports into view-model state for one installer step. Each
 * DownloadProgress passed to Report is mapped onto the inherited State. Reporting events also copy
 * the byte counts and hand the percentage to the base class's animated progress. Errors keep both
 * the error value and its message for display.
 */
using System;

using Torlafen.WEB;
using static Torlafen.WEB.DownloadProgress;

namespace Torlafen.Installer.Application.ViewModel
{
    public class DownloadOperation : Operation, IProgress<DownloadProgress>
    {
        private long bytesDownloaded;
        private FileOperationError error;
        private long totalBytes;


        public DownloadOperation(int relativeLength) : base("Download Files", relativeLength)
        {
        }

        public long BytesDownloaded
        {
            get => bytesDownloaded;
            set
            {
                bytesDownloaded = value;
                OnPropertyChanged(nameof(BytesDownloaded));
            }
        }

        public FileOperationError Error
        {
            get => error;
            set
            {
                error = value;
                OnPropertyChanged(nameof(Error));
            }
        }

        public long TotalBytes
        {
            get => totalBytes;
            set
            {
                totalBytes = value;
                OnPropertyChanged(nameof(TotalBytes));
            }
        }



        /// <summary>
        /// Called once per download event. Started and Reporting both set InProgress, and State
        /// raises a change only when its value differs, so repeated Reporting events do not
        /// re-announce the state.
        /// </summary>
        public void Report(DownloadProgress downloadProgress)
        {
            switch (downloadProgress.DownloadEvent)
            {
                case EventType.Started:
                    State = ActionState.InProgress;
                    break;
                case EventType.Reporting:
                    State = ActionState.InProgress;
                    UpdateProgress(downloadProgress);
                    break;
                case EventType.Cancelled:
                    State = ActionState.Cancelled;
                    break;
                case EventType.Error:
                    // The error details are stored before State changes to Failed, so anything
                    // reacting to that state change can already read them.
                    Error = downloadProgress.Error;
                    ErrorMessage = downloadProgress.ErrorMessage;
                    State = ActionState.Failed;
                    break;
                case EventType.Finished:
                    State = ActionState.Finished;
                    break;
            }
        }


        public void UpdateProgress(DownloadProgress progress)
        {
            TotalBytes = progress.TotalBytes;
            BytesDownloaded = progress.BytesDownloaded;

            SetProgressPercentage(progress.PercentDownloaded, PercentAnimation.StaticRate);
        }
    }
}
