// Replacement for the maker's Torlafen.Print library: the description text a printer stores.
namespace Torlafen.Print
{
    /// <summary>
    /// A printer's description.
    /// </summary>
    public class PrinterDescription
    {
        public PrinterDescription(string text)
        {
            Text = text;
        }

        public string Text { get; }
    }
}
