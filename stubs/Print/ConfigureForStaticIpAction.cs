// Replacement for the maker's Torlafen.Print library: sets a printer's static IP over USB, then
// reaches the same stand-in device over TCP at that address, in-process.
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Torlafen.Common.Logging;
using Torlafen.Print.Connection;

namespace Torlafen.Print
{
    /// <summary>
    /// The outcome of a static IP configuration: whether it worked, and the printer reached over
    /// the network.
    /// </summary>
    public class ConfigureForStaticIpAction
    {
        /// <summary>
        /// How long the device takes to bring its network up at the new address.
        /// </summary>
        private const int NetworkRestartMs = 200;

        private ConfigureForStaticIpAction(bool success, IHaveNetworkConnection resultPrinter)
        {
            Success = success;
            ResultPrinter = resultPrinter;
        }

        public IHaveNetworkConnection ResultPrinter { get; }

        public bool Success { get; }

        public static async Task<ConfigureForStaticIpAction> Configure(IHaveNetworkConnection usbPrinter, ConstructorRegistry constructors, ISystemInformation systemInfo, IPAddress ipAddress, IPAddress subnetMask, IPAddress gateway, ITrace trace, IProgress<SetStaticIpStates> progress, CancellationToken cancel)
        {
            try
            {
                progress.Report(SetStaticIpStates.WritingSettings);
                usbPrinter.Connection.Reach().NetworkConfiguration = new NetworkConfiguration(ipAddress, subnetMask, gateway);
                progress.Report(SetStaticIpStates.RestartingNetwork);
                await Task.Delay(NetworkRestartMs, cancel);
                progress.Report(SetStaticIpStates.ConnectingOverNetwork);
                PrinterDevice device = constructors.FindOnNetwork(ipAddress) ?? throw new PrinterException($"No printer answered at {ipAddress}.");
                var networkPrinter = new ConnectedPrinter(new TcpPrinterAPI(device, ipAddress));
                progress.Report(SetStaticIpStates.Complete);
                return new ConfigureForStaticIpAction(true, networkPrinter);
            }
            catch (Exception ex) when (ex is PrinterException || ex is OperationCanceledException)
            {
                trace.Warning(ExceptionMessage.Handled(ex, "Static IP was not set."));
                return new ConfigureForStaticIpAction(false, null);
            }
        }
    }
}
