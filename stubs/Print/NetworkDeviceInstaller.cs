// Replacement for the maker's Torlafen.Print library: installs a network printer into the
// stand-in print spooler.
using Torlafen.Common.Logging;
using Torlafen.Print.PrinterDefinitions;

namespace Torlafen.Print
{
    /// <summary>
    /// Adds a print queue for a printer on the network.
    /// </summary>
    public class NetworkDeviceInstaller
    {
        private readonly ITrace _trace;

        public NetworkDeviceInstaller(ITrace trace)
        {
            _trace = trace;
        }

        public void InstallPrinter(PrinterDriver driver, string printerName, string portName, string hostAddress)
        {
            _trace.Info($"Installing {printerName} with {driver.DriverName} on port {portName}.");
            PrintSpooler.Local.AddQueue(new PrintQueue(printerName, driver.DriverName, portName, hostAddress));
        }
    }
}
