// Replacement for the maker's Torlafen.Print library: where a TCP connection goes.
using System.Net;

namespace Torlafen.Print.Connection
{
    /// <summary>
    /// The address of a printer reached over TCP.
    /// </summary>
    public class TcpConnectionInfo
    {
        public TcpConnectionInfo(IPAddress ipAddress)
        {
            IpAddress = ipAddress;
        }

        public IPAddress IpAddress { get; }
    }
}
