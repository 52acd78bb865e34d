namespace Torlafen.Installer.Application.ViewModel
{
	/// <summary>
	/// The pages of the installer that the page host shows.
	/// </summary>
	public enum InstallerPage
	{
		StaticViaUsbDevices,
		SetupStaticIpOverUsb,
		Finish
	}
}
