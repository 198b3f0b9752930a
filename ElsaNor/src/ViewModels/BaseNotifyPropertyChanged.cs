using System;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Collections.Generic;

namespace ElsaNor.ViewModels
{
    /// <summary>
    /// INotifyPropertyChanged base with a SetProperty helper.
    /// </summary>
    public class BaseNotifyPropertyChanged : INotifyPropertyChanged
    {
        #region INotifyPropertyChanged implementation

        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        /// <summary>
        /// Returns true only when the value was stored and notified. The order is: equality check,
        /// validation, onChanging (field still old, gets the new value), store, onChanged, then the
        /// event.
        /// </summary>
        protected bool SetProperty<T>(ref T backingStore,
                                        T value,
                                        [CallerMemberNameAttribute] string propertyName = "",
                                        Action<T> onChanging = null,
                                        Action onChanged = null,
                                        Func<T, T, bool> validateValue = null)
        {
            // If the default comparer finds the values equal, no callback runs and no event is
            // raised.
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
            {
                return false;
            }

            // validateValue gets (old, new). Returning false rejects the value with no side
            // effects.
            if (validateValue != null && !validateValue(backingStore, value))
            {
                return false;
            }

            onChanging?.Invoke(value);

            backingStore = value;

            onChanged?.Invoke();

            OnPropertyChanged(propertyName);

            return true;
        }

        /// <summary>
        /// Same as above; postAction runs after the change is notified (for values derived from
        /// this property) and only when the value changed.
        /// </summary>
        protected bool SetProperty<T>(ref T backingStore, T value, Action postAction, [CallerMemberName] string propertyName = "")
        {
            if (!SetProperty(ref backingStore, value, propertyName))
            {
                return false;
            }

            postAction?.Invoke();

            return true;
        }

        #region Debugging Aides

        /// <summary>
        /// Notifies listeners that a property value has changed.
        /// </summary>
        /// <remarks>
        /// Use this overload to explicitly specify the property name. This overload should (but doesn't have to) be 
        /// called within setters to specify the name of the property being set.
        /// </remarks>
        /// <param name="propertyName">The name of the property that changed.</param>
        protected virtual void OnPropertyChanged([CallerMemberNameAttribute]string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
