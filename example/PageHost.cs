/*
 * Links the given installer pages into a forward chain of NavigationHost nodes and walks that
 * chain for the page view models through INavigatePages. The constructor keeps the first node as
 * Current and passes each later node to its predecessor's SetNextPage. NextPage then moves Current
 * one node along.
 */
using Torlafen.Installer.Application.ViewModel;

namespace Torlafen.Example
{
    /// <summary>
    /// Plays the installer's page host over a chain of NavigationHost pages.
    /// </summary>
    public class PageHost : INavigatePages
    {
        public PageHost(params InstallerPage[] pages)
        {
            NavigationHost previous = null;
            foreach (var page in pages)
            {
                var node = new NavigationHost(page);
                // With no pages, nothing is assigned and Current stays null.
                if (previous == null)
                {
                    Current = node;
                }
                else
                {
                    previous.SetNextPage(node);
                }
                previous = node;
            }
        }

        public NavigationHost Current { get; private set; }

        /// <summary>
        /// A null NextPage gives null here instead of a page.
        /// </summary>
        public InstallerPage? PeekNextPage => (InstallerPage?)Current.NextPage?.PageObject;

        public void NextPage(bool canReturn)
        {
            var next = Current.NextPage;
            if (canReturn)
            {
                // The back link is set only when canReturn is true, and before Current moves, so
                // it points at the page being left.
                next.SetPreviousPage(Current);
            }
            Current = next;
        }
    }
}
