// Stand-in for the printer itself, a device: it holds in memory what the real printer stores.
using System;

namespace Torlafen.Print
{
    /// <summary>
    /// One physical printer: its identity, its network configuration and whether it is online.
    /// </summary>
    public class PrinterDevice
    {
        private bool _isOnline = true;

        public PrinterDevice(string serialNumber, string description, MacAddress macAddress, string hostName, string driverName, NetworkConfiguration networkConfiguration)
        {
            SerialNumber = serialNumber;
            Description = description;
            MacAddress = macAddress;
            HostName = hostName;
            DriverName = driverName;
            NetworkConfiguration = networkConfiguration;
        }

        public event EventHandler<bool> OnlineStatusChanged;

        public string Description { get; set; }

        public string DriverName { get; }

        public string HostName { get; }

        public bool IsOnline
        {
            get => _isOnline;
            set
            {
                if (_isOnline != value)
                {
                    _isOnline = value;
                    OnlineStatusChanged?.Invoke(this, value);
                }
            }
        }

        public MacAddress MacAddress { get; }

        public NetworkConfiguration NetworkConfiguration { get; set; }

        public string SerialNumber { get; }

        public SystemStatus Status => IsOnline ? SystemStatus.OperatorPresent : SystemStatus.Offline;
    }
}
