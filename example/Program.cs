/*
 * Runs the static IP over USB flow from the command line and then feeds four installer operations
 * scripted progress. The first argument is parsed as an address collection and every address of
 * each range is printed; an exception while listing prints its message and returns 1. A printer
 * device is plugged into a ConstructorRegistry, and StaticViaUsbDevicesViewModel lists it and
 * hands it to a setup view model. That view model takes the address, mask and gateway from the
 * other three arguments, sets the static IP and installs the printer, while PageHost tracks the
 * installer pages. Every asynchronous step is awaited by polling view-model state through Until,
 * which throws after ten seconds.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Threading.Tasks;
using Torlafen.Common.Logging;
using Torlafen.Installer.Application.ViewModel;
using Torlafen.Networking;
using Torlafen.Print;
using Torlafen.WEB;
using Torlafen.Zoho;

namespace Torlafen.Example
{
    /// <summary>
    /// Does the installer's part: lists the ranges of its first argument, sets a stand-in USB printer
    /// to the static address, mask and gateway of the others and installs it, then reports the four
    /// installer steps.
    /// </summary>
    public static class Program
    {
        public static async Task<int> Main(string[] args)
        {
            try
            {
                foreach (IpRange range in IpAddressCollection.Parse(args[0]).Segments)
                {
                    Console.WriteLine($"{range}: {range.RangeCount()} addresses");
                    while (range.HasNext())
                    {
                        Console.WriteLine($"  {range.GetNext()}");
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"{args[0]}: {ex.Message} {ex.InnerException?.Message}");
                return 1;
            }

            var registry = new ConstructorRegistry();
            // The device is plugged in before the view model is made and started, so it is already
            // in the registry when listing begins.
            registry.PlugIn(new PrinterDevice("EX1001", "Warehouse labels", new MacAddress(new byte[] { 0, 7, 77, 1, 2, 3 }), "labels-01", "Label Driver", new NetworkConfiguration(IPAddress.Broadcast, null, null)));
            // Only two pages are chained, so SetupStaticIpOverUsb is never the host's page, and
            // the next page after the device list is Finish.
            var pages = new PageHost(InstallerPage.StaticViaUsbDevices, InstallerPage.Finish);
            var devices = new StaticViaUsbDevicesViewModel(registry, PrintSpooler.Local, pages, new SourceTrace(new TraceSource("Example")));
            Console.WriteLine($"Page: {pages.Current.PageObject}");
            devices.Start();
            // InstalledPrinters is read only after Until sees an entry; if none appears within ten
            // seconds, Until throws TimeoutException out of Main.
            await Until(() => devices.InstalledPrinters.Count > 0);
            var listed = devices.InstalledPrinters[0];
            Console.WriteLine($"Listed {listed.SerialNumber} ({listed.Description}): {devices.InstallStatus}");

            // The listed entry is the command's parameter; the setup view model is then read from
            // InstallingPrinter once it is no longer null.
            devices.InstallDeviceCommand.Execute(listed);
            await Until(() => devices.InstallingPrinter != null);
            var setup = devices.InstallingPrinter;
            Console.WriteLine($"Page: {setup.Page}");
            // The handler is attached after the first page is printed, so it reports only later
            // page and state changes.
            setup.PropertyChanged += (s, a) =>
            {
                if (a.PropertyName == nameof(setup.Page)) Console.WriteLine($"Page: {setup.Page}");
                if (a.PropertyName == nameof(setup.SetStaticState)) Console.WriteLine($"  {setup.SetStaticState}");
            };
            // Each setter parses its own setting and clears only that setting's errors, so
            // HasErrors reflects all three only after the last assignment. For example, "10.1"
            // passes IPAddress.TryParse but splits into two parts, so IpAddressSetting gets
            // InvalidAddress and IpAddress stays null.
            var input = setup.StaticIpSettings;
            input.IpAddressSetting = args[1];
            input.SubnetMaskSetting = args[2];
            input.GatewayIpSetting = args[3];
            if (input.HasErrors)
            {
                // Errors are looked up by the same nameof keys that ParseSetting stores them
                // under.
                foreach (var name in new[] { nameof(input.IpAddressSetting), nameof(input.SubnetMaskSetting), nameof(input.GatewayIpSetting) })
                {
                    foreach (var error in input.GetErrors(name))
                    {
                        Console.WriteLine($"{name}: {error}");
                    }
                }
                return 1;
            }
            setup.SetPrinterStaticIpCommand.Execute(null);
            // The wait ends on success or failure alike, and the install command below runs in
            // both cases.
            await Until(() => setup.Page == StaticIpViaUSBPages.ReadyToInstall || setup.Page == StaticIpViaUSBPages.StaticSetFailed);
            Console.WriteLine($"Printer name: {setup.PrinterName}");
            setup.InstallPrinterCommand.Execute(null);
            // The comparison relies on enum order: InstallFailed, InstallComplete and
            // InstallStillOnline are the last three values, so any install outcome ends the wait.
            await Until(() => setup.Page >= StaticIpViaUSBPages.InstallFailed);
            setup.ContinueCommand.Execute(null);
            devices.Stop();
            // Printed after Stop, this shows where ContinueCommand left PageHost on its chain.
            Console.WriteLine($"Page: {pages.Current.PageObject}");

            var download = new DownloadOperation(2);
            var extract = new ExtractOperation(1);
            var driver = new InstallDriverOperation(new PrinterModel("Label"), 2);
            var software = new InstallSoftwareOperation(new SoftwareTitle("Label Designer"), 3);
            var operations = new OperationHost(download, extract, driver, software);
            // Handlers are attached before any Report call, so every State change caused by the
            // scripted events is printed.
            foreach (Operation operation in operations)
            {
                operation.PropertyChanged += (s, a) =>
                {
                    if (a.PropertyName == nameof(Operation.State)) Console.WriteLine($"{operation.Title}: {operation.State}");
                };
            }
            download.Report(new DownloadProgress(DownloadProgress.EventType.Started));
            download.Report(new DownloadProgress(DownloadProgress.EventType.Reporting, 4096, 4096));
            download.Report(new DownloadProgress(DownloadProgress.EventType.Finished));
            extract.Report(new ExtractProgress(ExtractProgressEvents.Started, packageTotalBytes: 4096));
            extract.Report(new ExtractProgress(ExtractProgressEvents.Reporting, entryFileName: "driver.inf", entryBytesTransferred: 4096));
            extract.Report(new ExtractProgress(ExtractProgressEvents.Finished));
            driver.Report(new InstallDriverProgress(InstallDriverEvent.InstallingDriver));
            driver.Report(new InstallDriverProgress(InstallDriverEvent.RegisteringDriver));
            driver.Report(new InstallDriverProgress(InstallDriverEvent.RegisteredDriver, new Version(5, 1)));
            software.Report(new InstallSoftwareProgress(InstallSoftwareEvent.Installing));
            software.Report(new InstallSoftwareProgress(InstallSoftwareEvent.Installed));
            software.Report(new InstallSoftwareProgress(InstallSoftwareEvent.Complete, new Version(1, 2), new Version(1, 2)));
            // TotalProgress must equal 1.0 exactly; otherwise Until throws after ten seconds.
            await Until(() => operations.TotalProgress == 1.0);
            Console.WriteLine($"Total progress: {operations.TotalProgress:P0}");
            return 0;
        }

        /// <summary>
        /// Tests the condition first, so a condition that is already true returns at once.
        /// Otherwise it rechecks every 20 ms without blocking the thread and throws
        /// TimeoutException once more than ten seconds have passed.
        /// </summary>
        private static async Task Until(Func<bool> condition)
        {
            var waited = Stopwatch.StartNew();
            while (!condition())
            {
                if (waited.Elapsed > TimeSpan.FromSeconds(10))
                {
                    throw new TimeoutException("The installer did not get there in time.");
                }
                await Task.Delay(20);
            }
        }
    }
}
