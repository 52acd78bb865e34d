// Replacement for the maker's Torlafen.Zoho library: a piece of software the installer installs.
namespace Torlafen.Zoho
{
    /// <summary>
    /// Names one installable software title.
    /// </summary>
    public class SoftwareTitle
    {
        public SoftwareTitle(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
