/*
 * Follows a printer driver installation for one model and shows it as an installer step. Each
 * reported event is stored in InstallState and then mapped to a State. For the working phases it
 * is also mapped to a fixed progress milestone, since these events carry stages rather than byte
 * counts.
 */
using Torlafen.Print;

using System;

namespace Torlafen.Installer.Application.ViewModel
{
    public class InstallDriverOperation : Operation, IProgress<InstallDriverProgress>
    {
        public InstallDriverOperation(PrinterModel model, int relativeLength) : base("Install Driver", relativeLength)
        {
            Model = model;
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

        public InstallDriverEvent InstallState
        {
            get => _installState;
            set
            {
                _installState = value;
                OnPropertyChanged(nameof(InstallState));
            }
        }


        public PrinterModel Model { get;  }

        private Version _installedVersion;
        
        private InstallDriverEvent _installState;

        public void Report(InstallDriverProgress value)
        {
            // The event is stored first, so the switch below and any listener see the same stage.
            InstallState = value.InstallEvent;

            switch (InstallState)
            {
                case InstallDriverEvent.InstallingDriver:
                    State = ActionState.InProgress;
                    // Installing aims for 70% using the inverted-proximity rate. Registering then
                    // moves to 90%, and success jumps to 100%, both at the static rate.
                    this.SetProgressPercentage(0.7, PercentAnimation.InvertedProximityRateCalculation);
                    break;

                case InstallDriverEvent.RegisteringDriver:
                    State = ActionState.InProgress;
                    this.SetProgressPercentage(0.9, PercentAnimation.StaticRate);
                    break;

                case InstallDriverEvent.RegisteredDriver:
                    InstalledVersion = value.DriverVersion;
                    State = ActionState.Finished;
                    this.SetProgressPercentage(1.0, PercentAnimation.StaticRate);
                    break;

                case InstallDriverEvent.Error:
                    ErrorMessage = value.ErrorMessage;
                    State = ActionState.Failed;
                    break;

                // Cancellation and a missing driver both end the step as Failed, not Cancelled,
                // and neither changes ErrorMessage.
                case InstallDriverEvent.Cancelled:
                    State = ActionState.Failed;
                    break;

                case InstallDriverEvent.Missing:
                    State = ActionState.Failed;
                    break;

                default:
                    break;
            }
        }
    }
}
