// Replacement for the maker's Torlafen.Print library: the driver a printer is installed with.
namespace Torlafen.Print.PrinterDefinitions
{
    /// <summary>
    /// Names a printer driver.
    /// </summary>
    public class PrinterDriver
    {
        public PrinterDriver(string driverName)
        {
            DriverName = driverName;
        }

        public string DriverName { get; }
    }
}
