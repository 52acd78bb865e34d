// Replacement for the maker's Torlafen.Print library: a printer's hardware address.
using System.Net.NetworkInformation;

namespace Torlafen.Print
{
    /// <summary>
    /// The MAC address of a printer's network interface.
    /// </summary>
    public class MacAddress : PhysicalAddress
    {
        public MacAddress(byte[] address) : base(address)
        {
        }
    }
}
