// Replacement for the maker's Torlafen.Print library: a printer model whose driver is installed.
namespace Torlafen.Print
{
    /// <summary>
    /// Names one printer model.
    /// </summary>
    public class PrinterModel
    {
        public PrinterModel(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
