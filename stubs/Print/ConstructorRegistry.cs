// Replacement for the maker's Torlafen.Print library: where printers are found. In this stand-in it
// holds the connections of the stand-in devices that are plugged in or on the network.
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Torlafen.Print.Connection;

namespace Torlafen.Print
{
    /// <summary>
    /// The connections to printer devices that a printer collection and a static IP configuration
    /// reach.
    /// </summary>
    public class ConstructorRegistry
    {
        private readonly List<PrinterApi> _connections = new List<PrinterApi>();

        internal IList<PrinterApi> Connections
        {
            get
            {
                lock (_connections)
                {
                    return _connections.ToList();
                }
            }
        }

        /// <summary>
        /// The device becomes reachable over TCP at its current address.
        /// </summary>
        public void ConnectToNetwork(PrinterDevice device)
        {
            Add(new TcpPrinterAPI(device, device.NetworkConfiguration.IpAddress));
        }

        public void PlugIn(PrinterDevice device)
        {
            Add(new UsbPrinterApi(device));
        }

        public void Unplug(PrinterDevice device)
        {
            lock (_connections)
            {
                _connections.RemoveAll(c => c is UsbPrinterApi && c.Device == device);
            }
        }

        /// <summary>
        /// The online device that answers at the address, or null.
        /// </summary>
        internal PrinterDevice FindOnNetwork(IPAddress address)
        {
            return Connections.Select(c => c.Device).FirstOrDefault(d => d.IsOnline && address.Equals(d.NetworkConfiguration?.IpAddress));
        }

        private void Add(PrinterApi connection)
        {
            lock (_connections)
            {
                _connections.Add(connection);
            }
        }
    }
}
