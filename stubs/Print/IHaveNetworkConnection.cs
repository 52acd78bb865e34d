// Replacement for the maker's Torlafen.Print library: a printer with a network interface.
using Torlafen.Print.Modules;
using Torlafen.Print.PrinterDefinitions;

namespace Torlafen.Print
{
    /// <summary>
    /// A printer whose network settings, identity and driver can be read, and which may have a
    /// print queue on this PC.
    /// </summary>
    public interface IHaveNetworkConnection : ITorlafenPrinter
    {
        DeviceInfoModule DeviceInfo { get; }

        PrinterDriver Driver { get; }

        NetworkSettingsModule NetworkSettings { get; }

        PrintQueue PrintQueue { get; set; }
    }
}
