/*
 * Follows installation of one software title as an installer step. Report stores the incoming
 * event, then maps it to a State and a progress milestone: 10% while installing, 90% once
 * installed and 100% on completion. On completion the installed and target versions are also
 * recorded. Errors and cancellation both end the step as Failed.
 */
using Torlafen.Zoho;

using System;

namespace Torlafen.Installer.Application.ViewModel
{
    public class InstallSoftwareOperation : Operation, IProgress<InstallSoftwareProgress>
    {
        public InstallSoftwareOperation(SoftwareTitle title, int relativeLength) : base("Install Software", relativeLength)
        {
            SoftwareTitle = title;
        }


        /// <summary>
        /// This declaration hides the inherited ErrorMessage, so the assignment in Report sets this
        /// property and Operation.ErrorMessage stays unchanged. Code that reads the message through
        /// an Operation reference sees the base value.
        /// </summary>
        public string ErrorMessage 
        {
            get => _errorMessage;
            set
            {
                _errorMessage = value;
                OnPropertyChanged(nameof(ErrorMessage));
            }
        }

        public Version InstalledVersion 
        {
            get => _installedVersion;
            set
            {
                _installedVersion = value;
                OnPropertyChanged(nameof(InstalledVersion));
            }
        }
        
        public InstallSoftwareEvent InstallEvent
        {
            get => _installSoftwareEvent;
            set
            {
                _installSoftwareEvent = value;
                OnPropertyChanged(nameof(InstallEvent));
            }
        }

        public SoftwareTitle SoftwareTitle { get; }

        public Version TargetVersion
        {
            get => _targetVersion;
            set 
            {
                _targetVersion = value;
                OnPropertyChanged(nameof(TargetVersion));
            }
        }

        private string _errorMessage;
        
        private Version _installedVersion;

        private InstallSoftwareEvent _installSoftwareEvent;

        private Version _targetVersion;

        public void Report(InstallSoftwareProgress value)
        {
            InstallEvent = value.InstallEvent;

            // Installed still counts as InProgress. Only Complete finishes the step, so progress
            // reaches 100% only after that event.
            switch (InstallEvent)
            {
                case InstallSoftwareEvent.Installing:
                    State = ActionState.InProgress;
                    this.SetProgressPercentage(0.1, PercentAnimation.InvertedProximityRateCalculation);
                    break;

                case InstallSoftwareEvent.Installed:
                    State = ActionState.InProgress;
                    this.SetProgressPercentage(0.9, PercentAnimation.InvertedProximityRateCalculation);
                    break;

                case InstallSoftwareEvent.Complete:
                    State = ActionState.Finished;
                    // Both versions are copied only on Complete; earlier events leave them as they
                    // were.
                    InstalledVersion = value.InstalledVersion;
                    TargetVersion = value.TargetVersion;
                    this.SetProgressPercentage(1.0, PercentAnimation.StaticRate);
                    break;

                case InstallSoftwareEvent.Error:
                    ErrorMessage = value.ErrorMessage;
                    State = ActionState.Failed;
                    break;

                // Cancellation is reported as Failed rather than Cancelled.
                case InstallSoftwareEvent.Cancelled:
                    State = ActionState.Failed;
                    break;
            }
        }
    }
}
