// Replacement for the maker's Torlafen.Common.UI.WPF library: a command that runs a typed delegate.
using System;
using System.Windows.Input;

namespace Torlafen.Common.UI.WPF.Command.Generic
{
    /// <summary>
    /// An ICommand that runs an action with the view's parameter as a T.
    /// </summary>
    public class RelayCommand<T> : ICommand
    {
        private readonly Action<T> _execute;

        public RelayCommand(Action<T> execute)
        {
            _execute = execute;
        }

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => _execute((T)parameter);
    }
}
