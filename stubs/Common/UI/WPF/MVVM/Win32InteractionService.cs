// Stand-in for the maker's WPF dispatcher service (WPF is a host program that does not run here).
using System;
using System.Threading;

namespace Torlafen.Common.UI.WPF.MVVM
{
    /// <summary>
    /// Runs an action on the synchronization context it was made on, or at once where there is none.
    /// </summary>
    public class Win32InteractionService : IInteractionService
    {
        private readonly SynchronizationContext _context = SynchronizationContext.Current;

        public void Dispatch(Action action)
        {
            if (_context == null)
            {
                action();
            }
            else
            {
                _context.Send(_ => action(), null);
            }
        }
    }
}
