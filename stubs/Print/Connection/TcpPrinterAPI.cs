// Replacement for the maker's Torlafen.Print library: a TCP connection to a stand-in device,
// made in-process; nothing is sent on a network.
using System;
using System.Net;

namespace Torlafen.Print.Connection
{
    /// <summary>
    /// A printer reached at an IP address; its info page is read once, when first asked for.
    /// </summary>
    public class TcpPrinterAPI : PrinterApi
    {
        internal TcpPrinterAPI(PrinterDevice device, IPAddress ipAddress) : base(device)
        {
            ConnectionInfo = new TcpConnectionInfo(ipAddress);
            CachedInfoPage = new Lazy<InfoPage>(() => new InfoPage(Reach().HostName));
        }

        public Lazy<InfoPage> CachedInfoPage { get; }

        public TcpConnectionInfo ConnectionInfo { get; }
    }
}
