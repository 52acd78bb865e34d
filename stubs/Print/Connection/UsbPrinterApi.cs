// Replacement for the maker's Torlafen.Print library: a USB connection to a stand-in device.
namespace Torlafen.Print.Connection
{
    /// <summary>
    /// A printer plugged into this PC.
    /// </summary>
    public class UsbPrinterApi : PrinterApi
    {
        internal UsbPrinterApi(PrinterDevice device) : base(device)
        {
        }
    }
}
