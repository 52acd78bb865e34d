// Replacement for the maker's Torlafen.Common.UI.WPF library: a command that runs an async delegate.
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Torlafen.Common.UI.WPF.Command.Generic
{
    /// <summary>
    /// An ICommand that starts an async function with the view's parameter, when the optional
    /// can-execute allows it.
    /// </summary>
    public class AsyncCommand<TParam, TResult> : ICommand
    {
        private readonly Func<TParam, Task<TResult>> _execute;
        private readonly Func<TParam, bool> _canExecute;

        public AsyncCommand(Func<TParam, Task<TResult>> execute, Func<TParam, bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter) => _canExecute?.Invoke((TParam)parameter) ?? true;

        public async void Execute(object parameter)
        {
            if (CanExecute(parameter))
            {
                await _execute((TParam)parameter);
            }
        }
    }
}
