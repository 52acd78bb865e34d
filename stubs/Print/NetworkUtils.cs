// Replacement for the maker's Torlafen.Print library: this PC's network, and its print queues.
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading.Tasks;
using Torlafen.Print.Connection;

namespace Torlafen.Print
{
    /// <summary>
    /// Reads this PC's own IPv4 settings and finds the print queue of a network printer.
    /// </summary>
    public static class NetworkUtils
    {
        /// <summary>
        /// The gateway of this PC's first IPv4 interface that is up, or 0.0.0.0.
        /// </summary>
        public static IPAddress GetDefaultGateway()
        {
            return LocalInterface()?.GatewayAddresses.Select(g => g.Address).FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork) ?? IPAddress.Any;
        }

        /// <summary>
        /// The subnet mask of this PC's first IPv4 interface that is up, or 255.255.255.0.
        /// </summary>
        public static IPAddress GetSubnetMask()
        {
            return LocalInterface()?.UnicastAddresses.First(a => a.Address.AddressFamily == AddressFamily.InterNetwork).IPv4Mask ?? IPAddress.Parse("255.255.255.0");
        }

        /// <summary>
        /// Sets the printer's PrintQueue to the queue that prints to its address, or null.
        /// </summary>
        public static Task RefreshPrintQueueForPrinter(IHaveNetworkConnection printer, ISystemInformation systemInfo)
        {
            string address = (printer.Connection as TcpPrinterAPI)?.ConnectionInfo.IpAddress.ToString();
            printer.PrintQueue = systemInfo.PrintQueues.FirstOrDefault(q => address != null && q.HostAddress == address);
            return Task.CompletedTask;
        }

        private static IPInterfaceProperties LocalInterface()
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .Select(n => n.GetIPProperties())
                .FirstOrDefault(p => p.UnicastAddresses.Any(a => a.Address.AddressFamily == AddressFamily.InterNetwork));
        }
    }
}
