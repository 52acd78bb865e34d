// Replacement for the maker's Torlafen.Common.UI.WPF library: validation errors kept per property.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Torlafen.Common.UI.WPF
{
    /// <summary>
    /// Holds the errors of each property for an INotifyDataErrorInfo view model and raises
    /// ErrorsChanged on each change.
    /// </summary>
    public class DictionaryDataErrorProvider<TError>
    {
        private readonly Dictionary<string, List<TError>> _errors = new Dictionary<string, List<TError>>();

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        public bool HasErrors => _errors.Count > 0;

        public void AddError(string propertyName, TError error)
        {
            if (!_errors.TryGetValue(propertyName, out var errors))
            {
                _errors[propertyName] = errors = new List<TError>();
            }
            errors.Add(error);
            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
        }

        public void ClearErrors(string propertyName)
        {
            if (_errors.Remove(propertyName))
            {
                ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// A null or empty name gives the errors of every property.
        /// </summary>
        public IEnumerable GetErrors(string propertyName)
        {
            if (string.IsNullOrEmpty(propertyName))
            {
                return _errors.Values.SelectMany(e => e).ToList();
            }
            return _errors.TryGetValue(propertyName, out var errors) ? errors.ToList() : new List<TError>();
        }
    }
}
