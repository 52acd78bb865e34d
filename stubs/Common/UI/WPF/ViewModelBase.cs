// Replacement for the maker's Torlafen.Common.UI.WPF library: the view-model base class.
using System.ComponentModel;

namespace Torlafen.Common.UI.WPF
{
    /// <summary>
    /// Raises PropertyChanged for the views that bind to a view model.
    /// </summary>
    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
