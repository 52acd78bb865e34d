namespace Torlafen.Installer.Application.ViewModel
{
	/// <summary>
	/// The installer's page host, which hands itself to the page view models.
	/// </summary>
	public interface INavigatePages
	{
		/// <summary>
		/// The page that NextPage moves to, or null on the last page.
		/// </summary>
		InstallerPage? PeekNextPage { get; }

		/// <param name="canReturn">Whether the page moved to may lead back to the current one.</param>
		void NextPage(bool canReturn);
	}
}
