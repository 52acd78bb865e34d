/*
 * Wraps one networking printer for the USB list, with a serial number and description that are
 * read from the device once, when the wrapper is made. FromPrinterAsync is the only way to build
 * one: it rejects printers that lack IHaveNetworkConnection, then awaits both values through the
 * printer's DeviceInfo.
 */
using System;
using System.Threading.Tasks;
using Torlafen.Common.Logging;
using Torlafen.Common.UI.WPF;
using Torlafen.Print;

namespace Torlafen.Installer.Application.ViewModel
{
	/// <summary>
	/// One USB printer in the list of StaticViaUsbDevicesViewModel, with what the list shows of it.
	/// </summary>
	public class DisplayPrinterStaticViaUsbViewModel : ViewModelBase
	{
		private DisplayPrinterStaticViaUsbViewModel(ITorlafenPrinter printer, string serialNumber, string description)
		{
			this.Printer = printer;
			this.SerialNumber = serialNumber;
			this.Description = description;
		}

		public string Description { get; }

		public ITorlafenPrinter Printer { get; }

		public string SerialNumber { get; }

		/// <summary>
		/// This reads the printer on every call, unlike the serial number and description, which
		/// are fixed at construction.
		/// </summary>
		public bool IsOnline()
		{
			return this.Printer.IsOnline;
		}

		internal static async Task<DisplayPrinterStaticViaUsbViewModel> FromPrinterAsync(ITorlafenPrinter printer, ITrace trace)
		{
			// A printer without network support throws InvalidOperationException instead of being
			// listed.
			if (!(printer is IHaveNetworkConnection networkPrinter))
			{
				throw new InvalidOperationException("Only printers that support networking are listed for a static IP over USB.");
			}
			trace.Info("Reading printer serial number and description from USB connection.");
			// The two reads are awaited one after the other, and a failure in either leaves no
			// wrapper.
			string serialNumber = await networkPrinter.DeviceInfo.GetDeviceSerialNumber(true);
			PrinterDescription description = await networkPrinter.DeviceInfo.GetDescriptionAsync(true);
			return new DisplayPrinterStaticViaUsbViewModel(printer, serialNumber, description.Text);
		}
	}
}
