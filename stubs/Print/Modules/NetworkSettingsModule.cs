// Replacement for the maker's Torlafen.Print library: a printer's network settings.
using System.Threading.Tasks;
using Torlafen.Print.Connection;

namespace Torlafen.Print.Modules
{
    /// <summary>
    /// Reads a printer's network settings through its connection.
    /// </summary>
    public class NetworkSettingsModule
    {
        private readonly PrinterApi _connection;

        internal NetworkSettingsModule(PrinterApi connection)
        {
            _connection = connection;
        }

        public MacAddress MacAddressValue => _connection.Device.MacAddress;

        /// <summary>
        /// The stand-in device is read each time, whether a refresh is asked for or not.
        /// </summary>
        public Task<NetworkConfiguration> GetNetworkConfiguration(bool refresh)
        {
            return Task.FromResult(_connection.Reach().NetworkConfiguration);
        }
    }
}
