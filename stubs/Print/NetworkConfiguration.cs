// Replacement for the maker's Torlafen.Print library: a printer's IPv4 settings.
using System.Net;

namespace Torlafen.Print
{
    /// <summary>
    /// The address, static subnet mask and static gateway a printer holds.
    /// </summary>
    public class NetworkConfiguration
    {
        public NetworkConfiguration(IPAddress ipAddress, IPAddress staticSubnetMask, IPAddress staticGatewayIP)
        {
            IpAddress = ipAddress;
            StaticSubnetMask = staticSubnetMask;
            StaticGatewayIP = staticGatewayIP;
        }

        public IPAddress IpAddress { get; }

        public IPAddress StaticGatewayIP { get; }

        public IPAddress StaticSubnetMask { get; }
    }
}
