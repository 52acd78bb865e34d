namespace Torlafen.Installer.Application.ViewModel
{
	/// <summary>
	/// What the list of USB printers has to show.
	/// </summary>
	public enum UsbPrinterInstallsStatus
	{
		AnyOnline,
		AllOffline,
		NoneFound
	}
}
