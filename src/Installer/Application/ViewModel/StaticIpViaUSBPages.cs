namespace Torlafen.Installer.Application.ViewModel
{
	/// <summary>
	/// The steps of SetupStaticIpOverUsbViewModel, each shown as its own page.
	/// </summary>
	public enum StaticIpViaUSBPages
	{
		CurrentDynamic,
		SettingStaticIp,
		StaticSetFailed,
		ReadyToInstall,
		Installing,
		InstallFailed,
		InstallComplete,
		InstallStillOnline
	}
}
