// Replacement for the maker's Torlafen.Print library: the channel to a printer device.
namespace Torlafen.Print.Connection
{
    /// <summary>
    /// A connection to one stand-in device; it answers only while the device is online.
    /// </summary>
    public abstract class PrinterApi
    {
        protected PrinterApi(PrinterDevice device)
        {
            Device = device;
        }

        internal PrinterDevice Device { get; }

        internal PrinterDevice Reach()
        {
            return Device.IsOnline ? Device : throw new PrinterException("The printer did not answer.");
        }
    }
}
