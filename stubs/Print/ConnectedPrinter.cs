// Replacement for the maker's Torlafen.Print library: the printer object made for one connection.
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Torlafen.Print.Connection;
using Torlafen.Print.Modules;
using Torlafen.Print.PrinterDefinitions;

namespace Torlafen.Print
{
    /// <summary>
    /// A networking printer reached over USB or TCP; its modules talk to the device through the
    /// connection.
    /// </summary>
    public class ConnectedPrinter : IHaveNetworkConnection
    {
        internal ConnectedPrinter(PrinterApi connection)
        {
            Connection = connection;
            DeviceInfo = new DeviceInfoModule(connection);
            NetworkSettings = new NetworkSettingsModule(connection);
            Driver = new PrinterDriver(connection.Device.DriverName);
        }

        public event EventHandler<bool> OnlineStatusChanged
        {
            add => Connection.Device.OnlineStatusChanged += value;
            remove => Connection.Device.OnlineStatusChanged -= value;
        }

        public PrinterApi Connection { get; }

        public DeviceInfoModule DeviceInfo { get; }

        public PrinterDriver Driver { get; }

        public bool IsOnline => Connection.Device.IsOnline;

        public NetworkSettingsModule NetworkSettings { get; }

        public PrintQueue PrintQueue { get; set; }

        public async Task<bool> WaitForStatusAsync(SystemStatus status, double timeoutMs, int pollIntervalMs)
        {
            var waited = Stopwatch.StartNew();
            while (Connection.Device.Status != status)
            {
                if (waited.ElapsedMilliseconds >= timeoutMs)
                {
                    return false;
                }
                await Task.Delay(pollIntervalMs);
            }
            return true;
        }
    }
}
