namespace Torlafen.Installer.Application.ViewModel
{
	/// <summary>
	/// Marks a view model that sets a printer's static IP and installs it.
	/// </summary>
	public interface IStaticIpInstaller
	{
	}
}
