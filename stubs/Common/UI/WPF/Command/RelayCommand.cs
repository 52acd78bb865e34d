// Replacement for the maker's Torlafen.Common.UI.WPF library: a command that runs a delegate.
using System;
using Torlafen.Common.UI.WPF.Command.Generic;

namespace Torlafen.Common.UI.WPF.Command
{
    /// <summary>
    /// An ICommand that runs an action with the view's parameter.
    /// </summary>
    public class RelayCommand : RelayCommand<object>
    {
        public RelayCommand(Action<object> execute) : base(execute)
        {
        }
    }
}
