namespace Torlafen.Installer.Application.ViewModel
{
	/// <summary>
	/// The validation errors of the static IP setup's inputs.
	/// </summary>
	public enum InputErrors
	{
		TooLong,
		InvalidCharacter,
		InvalidAddress
	}
}
