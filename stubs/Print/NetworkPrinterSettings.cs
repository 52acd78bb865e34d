// Replacement for the maker's Torlafen.Print library: writes settings to a printer.
using System.Threading.Tasks;
using Torlafen.Common.Logging;

namespace Torlafen.Print
{
    /// <summary>
    /// Changes settings that a printer stores.
    /// </summary>
    public static class NetworkPrinterSettings
    {
        /// <summary>
        /// Writes the description when it differs from the current one; true when the printer
        /// holds the new text.
        /// </summary>
        public static Task<bool> SetDescriptionAsync(IHaveNetworkConnection printer, string description, string currentDescription, ITrace trace)
        {
            try
            {
                if (description != currentDescription)
                {
                    printer.Connection.Reach().Description = description;
                }
                return Task.FromResult(true);
            }
            catch (PrinterException ex)
            {
                trace.Warning(ExceptionMessage.Handled(ex, "Description was not set."));
                return Task.FromResult(false);
            }
        }
    }
}
