// Replacement for the maker's Torlafen.Print library: a printer's identity.
using System.Threading.Tasks;
using Torlafen.Print.Connection;

namespace Torlafen.Print.Modules
{
    /// <summary>
    /// Reads a printer's serial number and description through its connection.
    /// </summary>
    public class DeviceInfoModule
    {
        private readonly PrinterApi _connection;

        internal DeviceInfoModule(PrinterApi connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// The stand-in device is read each time, whether a refresh is asked for or not.
        /// </summary>
        public Task<PrinterDescription> GetDescriptionAsync(bool refresh)
        {
            return Task.FromResult(new PrinterDescription(_connection.Reach().Description));
        }

        public Task<string> GetDeviceSerialNumber(bool refresh)
        {
            return Task.FromResult(_connection.Reach().SerialNumber);
        }
    }
}
