// Replacement for the maker's Torlafen.Common.UI.WPF library: access to the UI thread.
using System;

namespace Torlafen.Common.UI.WPF.MVVM
{
    /// <summary>
    /// Runs view-model work on the UI thread.
    /// </summary>
    public interface IInteractionService
    {
        void Dispatch(Action action);
    }
}
