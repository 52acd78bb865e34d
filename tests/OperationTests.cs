/*
 * Drives the installer's operation view models by calling Report with the progress objects that
 * the downloader, extractor and installers raise, then checks State, the error fields and
 * ProgressPercentage. Progress is animated, so percentages are awaited with Wait.Until or checked
 * after Task.Delay, while State, byte counts and versions are asserted right after Report. The
 * host test combines a download and an extraction weighted 1 and 3. The last test calls
 * SetProgressPercentage directly with the two rate functions imported from PercentAnimation.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Torlafen.Installer.Application.ViewModel;
using Torlafen.Print;
using Torlafen.WEB;
using Torlafen.Zoho;
using Xunit;
using static Torlafen.Installer.Application.ViewModel.PercentAnimation;

namespace Torlafen.Tests
{
    /// <summary>
    /// The installer steps, reported into as the maker's downloader, extractor and installers do.
    /// </summary>
    public class OperationTests
    {
        [Fact]
        public async Task DownloadFollowsItsEvents()
        {
            var download = new DownloadOperation(1);
            var states = new List<ActionState>();
            string failedWith = null;
            download.PropertyChanged += (s, a) =>
            {
                if (a.PropertyName == nameof(Operation.State))
                {
                    states.Add(download.State);
                    // ??= keeps the text of the first Failed state; later state changes leave it
                    // as it is.
                    failedWith ??= download.State == ActionState.Failed ? $"{download.Error} {download.ErrorMessage}" : null;
                }
            };

            download.Report(new DownloadProgress(DownloadProgress.EventType.Started));
            // 50 of 200 bytes is the 0.25 that the next line awaits.
            download.Report(new DownloadProgress(DownloadProgress.EventType.Reporting, 50, 200));
            Assert.Equal((50L, 200L), (download.BytesDownloaded, download.TotalBytes));
            await Wait.Until(() => download.ProgressPercentage == 0.25);

            // The failure text is the error kind followed by the message, giving "Network lost".
            download.Report(new DownloadProgress(DownloadProgress.EventType.Error, error: FileOperationError.Network, errorMessage: "lost"));
            Assert.Equal("Network lost", failedWith);
            download.Report(new DownloadProgress(DownloadProgress.EventType.Cancelled));
            download.Report(new DownloadProgress(DownloadProgress.EventType.Finished));
            // Started and Reporting together add only one InProgress entry, and Cancelled and
            // Finished are still recorded after the failure.
            Assert.Equal(new[] { ActionState.InProgress, ActionState.Failed, ActionState.Cancelled, ActionState.Finished }, states);
        }

        [Fact]
        public async Task ExtractCountsEachEntryOnceAgainstThePackageTotal()
        {
            var extract = new ExtractOperation(1);

            // Each entry counts once with its latest byte count: "a" goes from 100 to 300 and "b"
            // adds 200, so 500 of the package's 1000 bytes gives 0.5.
            extract.Report(new ExtractProgress(ExtractProgressEvents.Started, packageTotalBytes: 1000));
            extract.Report(new ExtractProgress(ExtractProgressEvents.Reporting, entryFileName: "a", entryBytesTransferred: 100));
            extract.Report(new ExtractProgress(ExtractProgressEvents.Reporting, entryFileName: "a", entryBytesTransferred: 300));
            extract.Report(new ExtractProgress(ExtractProgressEvents.Reporting, entryFileName: "b", entryBytesTransferred: 200));

            Assert.Equal(ActionState.InProgress, extract.State);
            Assert.Equal(500, extract.BytesTransferred);
            await Wait.Until(() => extract.ProgressPercentage == 0.5);
        }

        [Fact]
        public async Task DriverInstallMovesThroughItsStagesAndFails()
        {
            var driver = new InstallDriverOperation(new PrinterModel("Label"), 1);
            Version versionWhenFinished = null;
            // InstalledVersion is read at the moment State turns Finished, so this checks that the
            // version is set before that change is raised.
            driver.PropertyChanged += (s, a) =>
            {
                if (a.PropertyName == nameof(Operation.State) && driver.State == ActionState.Finished)
                {
                    versionWhenFinished = driver.InstalledVersion;
                }
            };

            // The stages map to fixed marks: InstallingDriver 0.7, RegisteringDriver 0.9,
            // RegisteredDriver 1.0 and Finished.
            driver.Report(new InstallDriverProgress(InstallDriverEvent.InstallingDriver));
            await Wait.Until(() => driver.ProgressPercentage == 0.7);
            driver.Report(new InstallDriverProgress(InstallDriverEvent.RegisteringDriver));
            Assert.Equal(ActionState.InProgress, driver.State);
            await Wait.Until(() => driver.ProgressPercentage == 0.9);
            driver.Report(new InstallDriverProgress(InstallDriverEvent.RegisteredDriver, new Version(2, 1)));
            Assert.Equal(new Version(2, 1), versionWhenFinished);
            await Wait.Until(() => driver.ProgressPercentage == 1.0);

            // All three events fail the install, but only Error copies the message; for Cancelled
            // and Missing, ErrorMessage stays null although "no driver" was passed.
            foreach (var failure in new[] { InstallDriverEvent.Error, InstallDriverEvent.Cancelled, InstallDriverEvent.Missing })
            {
                var failing = new InstallDriverOperation(new PrinterModel("Label"), 1);
                failing.Report(new InstallDriverProgress(failure, errorMessage: "no driver"));
                Assert.Equal(ActionState.Failed, failing.State);
                Assert.Equal(failure == InstallDriverEvent.Error ? "no driver" : null, failing.ErrorMessage);
            }
        }

        [Fact]
        public async Task SoftwareInstallMovesThroughItsMarksAndFails()
        {
            var software = new InstallSoftwareOperation(new SoftwareTitle("Designer"), 1);

            // Installing marks 0.1 and Installed marks 0.9 while the state stays InProgress; only
            // Complete finishes and sets both versions.
            software.Report(new InstallSoftwareProgress(InstallSoftwareEvent.Installing));
            await Wait.Until(() => software.ProgressPercentage == 0.1);
            software.Report(new InstallSoftwareProgress(InstallSoftwareEvent.Installed));
            await Wait.Until(() => software.ProgressPercentage == 0.9);
            Assert.Equal(ActionState.InProgress, software.State);
            software.Report(new InstallSoftwareProgress(InstallSoftwareEvent.Complete, new Version(1, 2), new Version(1, 3)));
            Assert.Equal((ActionState.Finished, new Version(1, 2), new Version(1, 3)), (software.State, software.InstalledVersion, software.TargetVersion));
            await Wait.Until(() => software.ProgressPercentage == 1.0);

            var failing = new InstallSoftwareOperation(new SoftwareTitle("Designer"), 1);
            failing.Report(new InstallSoftwareProgress(InstallSoftwareEvent.Error, errorMessage: "denied"));
            Assert.Equal((ActionState.Failed, "denied"), (failing.State, failing.ErrorMessage));
            var cancelled = new InstallSoftwareOperation(new SoftwareTitle("Designer"), 1);
            // Here Cancelled becomes Failed, unlike the download, which has its own Cancelled
            // state.
            cancelled.Report(new InstallSoftwareProgress(InstallSoftwareEvent.Cancelled));
            Assert.Equal(ActionState.Failed, cancelled.State);
        }

        [Fact]
        public async Task HostWeighsTheStepsAndFollowsTheActiveOne()
        {
            var download = new DownloadOperation(1);
            var extract = new ExtractOperation(3);
            var host = new OperationHost(download, extract);
            int totalRaised = 0;
            host.PropertyChanged += (s, a) => totalRaised += a.PropertyName == nameof(OperationHost.TotalProgress) ? 1 : 0;

            download.Report(new DownloadProgress(DownloadProgress.EventType.Started));
            // The download becomes active when it starts. The host moves to the extraction once
            // the download reaches 100 of 100 bytes and the extraction has started.
            Assert.Same(download, host.ActiveOperation);
            extract.Report(new ExtractProgress(ExtractProgressEvents.Started, packageTotalBytes: 1000));
            download.Report(new DownloadProgress(DownloadProgress.EventType.Reporting, 100, 100));
            Assert.Same(extract, host.ActiveOperation);
            extract.Report(new ExtractProgress(ExtractProgressEvents.Reporting, entryFileName: "a", entryBytesTransferred: 500));

            // Weighted by 1 and 3: (1 × 1.0 + 3 × 0.5) / 4 = 0.625.
            await Wait.Until(() => host.TotalProgress == 0.625);
            Assert.True(totalRaised > 0);
        }

        [Fact]
        public async Task ProgressAppliesSmallChangesAtOnceAndAnimatesLargeOnesForward()
        {
            var step = new Operation("Step", 1);

            // The rate function animates toward the target, so the value is still 0 right after
            // the call and then climbs.
            step.SetProgressPercentage(0.5, InvertedProximityRateCalculation);
            Assert.Equal(0, step.ProgressPercentage);
            await Wait.Until(() => step.ProgressPercentage >= 0.48);
            // From somewhere between 0.48 and 0.5, this small change is applied at once, and the
            // delay below shows that no leftover animation moves it afterward.
            step.SetProgressPercentage(0.49, StaticRate);
            Assert.Equal(0.49, step.ProgressPercentage);
            await Task.Delay(200);
            Assert.Equal(0.49, step.ProgressPercentage);

            step.SetProgressPercentage(0.95, StaticRate);
            await Wait.Until(() => step.ProgressPercentage > 0.53);
            // Lowering the target during an animation that is already past 0.53 stops the value at
            // 0.75, where it stays.
            step.SetProgressPercentage(0.75, StaticRate);
            await Wait.Until(() => step.ProgressPercentage == 0.75);
            await Task.Delay(200);
            Assert.Equal(0.75, step.ProgressPercentage);

            // A drop from 0.75 to 0.4 is never applied: after 500 ms the value is still 0.75.
            step.SetProgressPercentage(0.4, StaticRate);
            await Task.Delay(500);
            Assert.Equal(0.75, step.ProgressPercentage);
        }
    }
}
