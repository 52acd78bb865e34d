// Replacement for the maker's Torlafen.Print library: the info page a network printer serves.
namespace Torlafen.Print.Connection
{
    /// <summary>
    /// What a printer's info page tells of it.
    /// </summary>
    public class InfoPage
    {
        public InfoPage(string hostName)
        {
            HostName = hostName;
        }

        public string HostName { get; }
    }
}
