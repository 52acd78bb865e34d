/*
 * Exercises the static-IP view models the way a view would, on devices added to and removed from a
 * ConstructorRegistry and on queues in the local spooler. A StaticViaUsbDevicesViewModel polls for
 * USB printers after Start. Picking one through InstallDeviceCommand yields a
 * SetupStaticIpOverUsbViewModel, which writes the static address, then installs a queue. The
 * helpers build on each other in order: PlugIn, ListAsync, PickAsync, then ReadyToInstallAsync.
 * Results arrive asynchronously, so each step waits with Wait.Until rather than asserting at once.
 * The static device counter is shared by every test, so serials, host names and queue names stay
 * distinct.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Torlafen.Common.Logging;
using Torlafen.Installer.Application.ViewModel;
using Torlafen.Print;
using Xunit;

namespace Torlafen.Tests
{
    /// <summary>
    /// The static-IP view models, driven by their commands and properties as a view does, on
    /// stand-in printers.
    /// </summary>
    public class StaticIpTests
    {
        /// <summary>
        /// Incremented with Interlocked in NewDevice, so tests running in parallel still get
        /// distinct numbers.
        /// </summary>
        private static int s_devices;
        /// <summary>
        /// Records each page move, so ContinueCommand's effect can be asserted.
        /// </summary>
        private readonly Navigator _navigator = new Navigator();
        private readonly ConstructorRegistry _registry = new ConstructorRegistry();
        private readonly ITrace _trace = new SourceTrace(new TraceSource("Tests"));

        [Fact]
        public async Task DeviceListShowsOnlineUsbPrintersOnly()
        {
            // The list is built but not started, so it must report NoneFound before any device
            // exists.
            var list = new StaticViaUsbDevicesViewModel(_registry, PrintSpooler.Local, _navigator, _trace);
            Assert.Equal(UsbPrinterInstallsStatus.NoneFound, list.InstallStatus);
            // This device is only on the network and never plugged in, so the single listed
            // printer must be the USB one.
            _registry.ConnectToNetwork(NewDevice(IPAddress.Parse("192.0.2.9")));
            PrinterDevice device = PlugIn();

            list.Start();
            // The list fills only after Start and polling, so the test waits instead of reading at
            // once.
            await Wait.Until(() => list.InstalledPrinters.Count == 1);
            Assert.Equal(device.SerialNumber, list.InstalledPrinters[0].SerialNumber);
            Assert.Equal(UsbPrinterInstallsStatus.AnyOnline, list.InstallStatus);

            // An offline device leaves InstalledPrinters, but the status becomes AllOffline rather
            // than NoneFound while it is still plugged in.
            device.IsOnline = false;
            await Wait.Until(() => list.InstalledPrinters.Count == 0);
            Assert.Equal(UsbPrinterInstallsStatus.AllOffline, list.InstallStatus);
            _registry.Unplug(device);
            await Wait.Until(() => list.InstallStatus == UsbPrinterInstallsStatus.NoneFound);
            list.Stop();
        }

        [Fact]
        public async Task PickingAPrinterReadsItsSettingsOverUsb()
        {
            var (device, _, setup) = await PickAsync();

            // Reading over USB should land on CurrentDynamic, with an empty address but the host's
            // own mask and gateway filled in.
            Assert.Equal(StaticIpViaUSBPages.CurrentDynamic, setup.Page);
            Assert.Equal(device.MacAddress, setup.MacAddress);
            Assert.Equal("", setup.StaticIpSettings.IpAddressSetting);
            Assert.Equal(NetworkUtils.GetSubnetMask().ToString(), setup.StaticIpSettings.SubnetMaskSetting);
            Assert.Equal(NetworkUtils.GetDefaultGateway().ToString(), setup.StaticIpSettings.GatewayIpSetting);
            Assert.Equal(device.Description, setup.Description);
        }

        [Fact]
        public async Task PickingAnOfflinePrinterKeepsTheListPolling()
        {
            PrinterDevice device = PlugIn();
            StaticViaUsbDevicesViewModel list = await ListAsync(device);
            var display = list.InstalledPrinters[0];

            // The device goes offline before it is picked, so the pick must fail and leave
            // InstallingPrinter null while the list keeps refreshing.
            device.IsOnline = false;
            list.InstallDeviceCommand.Execute(display);
            PlugIn();

            // The old entry drops out and the new device's entry replaces it, so the single item
            // is a different object.
            await Wait.Until(() => list.InstalledPrinters.Count == 1 && list.InstalledPrinters[0] != display);
            Assert.Null(list.InstallingPrinter);
            list.Stop();
        }

        [Fact]
        public async Task SettingTheStaticIpReachesThePrinterOverTheNetwork()
        {
            var (device, _, setup) = await PickAsync();
            var pages = new ConcurrentQueue<StaticIpViaUSBPages>();
            var states = new ConcurrentQueue<SetStaticIpStates>();
            // Page and state changes are queued in the order they are raised; ConcurrentQueue
            // tolerates handlers raised off the test thread.
            setup.PropertyChanged += (s, a) =>
            {
                if (a.PropertyName == nameof(setup.Page)) pages.Enqueue(setup.Page);
                if (a.PropertyName == nameof(setup.SetStaticState)) states.Enqueue(setup.SetStaticState);
            };

            // An address with only three parts must keep the set command disabled.
            Enter(setup, "192.0.2");
            Assert.False(setup.SetPrinterStaticIpCommand.CanExecute(null));
            Enter(setup, "192.0.2.50");
            // Execute runs with UiThreadContext as the current context, so anything posted to it
            // runs one item at a time in posting order.
            SynchronizationContext.SetSynchronizationContext(new UiThreadContext());
            setup.SetPrinterStaticIpCommand.Execute(null);

            // Both conditions are awaited because the page can reach ReadyToInstall before the
            // fourth state is recorded.
            await Wait.Until(() => setup.Page == StaticIpViaUSBPages.ReadyToInstall && states.Count == 4);
            Assert.Equal(new[] { StaticIpViaUSBPages.SettingStaticIp, StaticIpViaUSBPages.ReadyToInstall }, pages);
            Assert.Equal(new[] { SetStaticIpStates.WritingSettings, SetStaticIpStates.RestartingNetwork, SetStaticIpStates.ConnectingOverNetwork, SetStaticIpStates.Complete }, states);
            // The name comes from the driver and host name, e.g. "Label Driver (label3)" for the
            // third device created.
            Assert.Equal($"{device.DriverName} ({device.HostName})", setup.PrinterName);
            Assert.Equal(IPAddress.Parse("192.0.2.50"), device.NetworkConfiguration.IpAddress);

            // This second device goes offline after its settings are entered but before the
            // command runs, so setting must end on StaticSetFailed.
            var (offline, _, failing) = await PickAsync();
            Enter(failing, "192.0.2.51");
            offline.IsOnline = false;
            failing.SetPrinterStaticIpCommand.Execute(null);
            await Wait.Until(() => failing.Page == StaticIpViaUSBPages.StaticSetFailed);
        }

        [Fact]
        public async Task InstallingAddsTheQueueAndWritesTheDescription()
        {
            var (device, setup) = await ReadyToInstallAsync("192.0.2.52");

            setup.Description = "Shipping bench";
            setup.InstallPrinterCommand.Execute(null);

            await Wait.Until(() => setup.Page == StaticIpViaUSBPages.InstallComplete);
            // Single requires exactly one queue with this name; the unique host name keeps queues
            // from other tests out.
            PrintQueue queue = PrintSpooler.Local.PrintQueues.Single(q => q.Name == setup.PrinterName);
            // Both the port name and the host address are expected to be the new static address.
            Assert.Equal(("192.0.2.52", "192.0.2.52"), (queue.PortName, queue.HostAddress));
            Assert.Equal("Shipping bench", device.Description);
        }

        [Fact]
        public async Task InvalidNameOrDescriptionRefusesTheInstall()
        {
            var (_, setup) = await ReadyToInstallAsync("192.0.2.53");
            var changed = new List<string>();
            setup.ErrorsChanged += (s, a) => changed.Add(a.PropertyName);

            // A backslash is an invalid character, and 65 characters exceeds the description
            // limit.
            setup.PrinterName = @"Label\Desk";
            setup.Description = new string('x', 65);
            Assert.Equal(new[] { InputErrors.InvalidCharacter }, setup.GetErrors(nameof(setup.PrinterName)).Cast<InputErrors>());
            Assert.Equal(new[] { InputErrors.TooLong }, setup.GetErrors(nameof(setup.Description)).Cast<InputErrors>());
            // A non-ASCII character replaces the TooLong error with InvalidCharacter, so each
            // property holds one error at a time.
            setup.Description = "Café";
            Assert.Equal(new[] { InputErrors.InvalidCharacter }, setup.GetErrors(nameof(setup.Description)).Cast<InputErrors>());
            // Distinct collapses repeated notifications and keeps the order in which each property
            // was first raised.
            Assert.Equal(new[] { nameof(setup.PrinterName), nameof(setup.Description) }, changed.Distinct());

            // With errors present, the install leaves the page unchanged and adds no queue.
            setup.InstallPrinterCommand.Execute(null);
            Assert.Equal(StaticIpViaUSBPages.ReadyToInstall, setup.Page);
            Assert.DoesNotContain(PrintSpooler.Local.PrintQueues, q => q.Name == setup.PrinterName);
        }

        [Fact]
        public async Task ReturningCancelsTheConfigurationAndContinuingMovesOn()
        {
            var (_, list, setup) = await PickAsync();
            // NextPage comes from the navigator stub, which always reports Finish.
            Assert.Equal(InstallerPage.Finish, list.NextPage);

            Enter(setup, "192.0.2.54");
            setup.SetPrinterStaticIpCommand.Execute(null);
            // Returning while the write is still running clears InstallingPrinter at once, and the
            // abandoned write ends on StaticSetFailed.
            setup.ReturnToDevicesCommand.Execute(null);
            Assert.Null(list.InstallingPrinter);
            await Wait.Until(() => setup.Page == StaticIpViaUSBPages.StaticSetFailed);
            PlugIn();
            // The list is still polling, so the new device joins the one that was picked, giving
            // two entries.
            await Wait.Until(() => list.InstalledPrinters.Count == 2);

            list.ContinueCommand.Execute(null);
            // Continuing moves exactly once and does not allow a return.
            Assert.Equal(new[] { false }, _navigator.Moves);
            list.Stop();
        }

        private static void Enter(SetupStaticIpOverUsbViewModel setup, string ipAddress)
        {
            // Fills all three fields with a mask and gateway that match the 192.0.2.x test
            // addresses.
            setup.StaticIpSettings.IpAddressSetting = ipAddress;
            setup.StaticIpSettings.SubnetMaskSetting = "255.255.255.0";
            setup.StaticIpSettings.GatewayIpSetting = "192.0.2.1";
        }

        private static PrinterDevice NewDevice(IPAddress ipAddress)
        {
            // Each device takes the next number, e.g. 3 gives serial SN3, host label3 and a MAC
            // address ending in 3.
            int number = Interlocked.Increment(ref s_devices);
            return new PrinterDevice($"SN{number}", "Front desk", new MacAddress(new byte[] { 0, 7, 77, 0, 0, (byte)number }), $"label{number}", "Label Driver", new NetworkConfiguration(ipAddress, null, null));
        }

        private async Task<StaticViaUsbDevicesViewModel> ListAsync(PrinterDevice device)
        {
            var list = new StaticViaUsbDevicesViewModel(_registry, PrintSpooler.Local, _navigator, _trace);
            list.Start();
            // Waits for this particular device, since other devices may already be listed.
            await Wait.Until(() => list.InstalledPrinters.Any(p => p.SerialNumber == device.SerialNumber));
            return list;
        }

        private async Task<(PrinterDevice, StaticViaUsbDevicesViewModel, SetupStaticIpOverUsbViewModel)> PickAsync()
        {
            PrinterDevice device = PlugIn();
            StaticViaUsbDevicesViewModel list = await ListAsync(device);
            // InstallingPrinter is set asynchronously after the command runs, hence the wait that
            // follows.
            list.InstallDeviceCommand.Execute(list.InstalledPrinters.First(p => p.SerialNumber == device.SerialNumber));
            await Wait.Until(() => list.InstallingPrinter != null);
            return (device, list, list.InstallingPrinter);
        }

        private PrinterDevice PlugIn()
        {
            // Plugged-in devices start at the broadcast address, which the pick test expects to
            // read back as an empty address field.
            PrinterDevice device = NewDevice(IPAddress.Broadcast);
            _registry.PlugIn(device);
            return device;
        }

        private async Task<(PrinterDevice, SetupStaticIpOverUsbViewModel)> ReadyToInstallAsync(string ipAddress)
        {
            var (device, _, setup) = await PickAsync();
            Enter(setup, ipAddress);
            setup.SetPrinterStaticIpCommand.Execute(null);
            await Wait.Until(() => setup.Page == StaticIpViaUSBPages.ReadyToInstall);
            return (device, setup);
        }

        /// <summary>
        /// Runs posted work one item at a time in the order posted, as a UI thread does.
        /// </summary>
        private class UiThreadContext : SynchronizationContext
        {
            /// <summary>
            /// The tail of the chain of posted work; each new callback continues from it.
            /// </summary>
            private Task _last = Task.CompletedTask;

            public override void Post(SendOrPostCallback callback, object state)
            {
                // The lock keeps two concurrent posts from both chaining onto the same tail and
                // running side by side.
                lock (this)
                {
                    // ContinueWith runs the callback after the previous one has finished, even if
                    // the previous one faulted.
                    _last = _last.ContinueWith(_ => callback(state));
                }
            }
        }

        /// <summary>
        /// Plays the installer's page host, recording each move.
        /// </summary>
        private class Navigator : INavigatePages
        {
            /// <summary>
            /// Each entry is the canReturn value of one NextPage call.
            /// </summary>
            public List<bool> Moves { get; } = new List<bool>();

            public InstallerPage? PeekNextPage => InstallerPage.Finish;

            public void NextPage(bool canReturn) => Moves.Add(canReturn);
        }
    }
}
