/*
 * Groups the installer's operations, follows which one is running and combines their progress into
 * one weighted total. It subscribes to every operation's property changes. An operation that
 * enters InProgress becomes ActiveOperation, and each percentage change raises a TotalProgress
 * notification.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Torlafen.Common.UI.WPF;

namespace Torlafen.Installer.Application.ViewModel
{
    public class OperationHost : ViewModelBase, IEnumerable<Operation>
    {
        public OperationHost (params Operation[] operations)
        {
            BackingOperations = operations;

            foreach (var operation in BackingOperations)
            {
                operation.PropertyChanged += (s, a) =>
                {
                    if (a.PropertyName == nameof(Operation.State) && 
                        operation.State == ActionState.InProgress)
                    {
                        // The most recent operation to enter InProgress is the active one. It is
                        // not cleared when that operation finishes or fails.
                        ActiveOperation = operation;
                    }
                    else if (a.PropertyName == nameof(Operation.ProgressPercentage))
                    {
                        OnPropertyChanged(nameof(TotalProgress));
                    }
                };
            }
        }
        
        public Operation ActiveOperation
        {
            get => _activeOperation;
            set
            {
                _activeOperation = value;
                OnPropertyChanged(nameof(ActiveOperation));
            }
        }

        public double TotalProgress
        {
            get
            {
                // This is an average weighted by RelativeLength. For example, weights 1 and 3 at
                // 1.0 and 0.5 give (1×1.0 + 3×0.5) / 4 = 0.625.
                var totalLength = BackingOperations.Sum ( o => o.RelativeLength );
                return (BackingOperations.Sum(o => o.ProgressPercentage * o.RelativeLength)) / totalLength;
            }
        }

        private IEnumerable<Operation> BackingOperations { get;  }

        private Operation _activeOperation;

        public IEnumerator<Operation> GetEnumerator()
        {
            return BackingOperations.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return BackingOperations.GetEnumerator();
        }
    }
}
