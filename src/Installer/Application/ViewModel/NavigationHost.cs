/*
 * Links page objects into a chain in which each node holds one page and references to its next and
 * previous nodes.
 */
namespace Torlafen.Installer.Application.ViewModel
{
    public class NavigationHost 
    {
        public NavigationHost (object pageObject)
        {
            PageObject = pageObject;
        }


        public NavigationHost NextPage { get; private set; }
        public object PageObject { get; }
        public NavigationHost PreviousPage { get; private set; }
        


        /// <summary>
        /// Sets only this side of the link; the other node's PreviousPage has to be set separately.
        /// </summary>
        public void SetNextPage (NavigationHost nextPage)
        {
            NextPage = nextPage;
        }

        public void SetPreviousPage (NavigationHost previousPage)
        {
            PreviousPage = previousPage;
        }
    }
}
