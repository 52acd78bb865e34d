// Replacement for the maker's Torlafen.Common.UI.WPF library: a command that runs a delegate.
using System;
using System.Windows.Input;

namespace Torlafen.Common.UI.WPF.Command
{
    /// <summary>
    /// An ICommand that runs an action with the view's parameter.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action<object> _execute;

        public RelayCommand(Action<object> execute)
        {
            _execute = execute;
        }

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => _execute(parameter);
    }
}
