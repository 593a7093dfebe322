using System;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace ZENSANIA.DatabaseManager.Mvvm
{
    /// <summary>
    /// Implements the <see cref="System.ComponentModel.INotifyPropertyChanged"/> interface and exposes
    /// a <see cref="RaisePropertyChanged(string)"/> method for raising the
    /// <see cref="PropertyChanged"/> event.
    /// </summary>
    public abstract class ObservableObject : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Checks if a property already matches a desired value. Sets the property and
        /// notifies listeners only when necessary.
        /// </summary>
        /// <typeparam name="T">Type of the property.</typeparam>
        /// <param name="field">Reference to a property with both getter and setter.</param>
        /// <param name="newValue">Desired value for the property.</param>
        /// <param name="propertyName">Name of the property used to notify listeners. This
        /// value is optional and can be provided automatically when invoked from compilers
        /// that support CallerMemberName.</param>
        /// <returns>True if the value was changed, false if the existing value matched the
        /// desired value.</returns>
        protected bool Set<T>(ref T field, T newValue, [CallerMemberName] string propertyName = null)
        {
            // Equals with two nulls is true, so setting null over null raises nothing.
            if (Equals(field, newValue))
            {
                return false;
            }

            field = newValue;
            RaisePropertyChanged(propertyName);
            return true;
        }

        /// <summary>
        /// Notifies listeners that a property value has changed.
        /// </summary>
        /// <param name="propertyName">Name of the property used to notify listeners. This
        /// value is optional and can be provided automatically when invoked from compilers
        /// that support <see cref="CallerMemberNameAttribute"/>.</param>
        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Notifies listeners that a property value has changed.
        /// </summary>
        /// <typeparam name="T">The type of the property that has a new value</typeparam>
        /// <param name="propertyExpression">A Lambda expression representing the property
        /// that has a new value.</param>
        protected virtual void RaisePropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            // Only member access to a property gives a name; any other expression, or a null one,
            // raises nothing at all.
            if (propertyExpression?.Body is not MemberExpression body)
            {
                return;
            }

            if (body.Member is not System.Reflection.PropertyInfo propertyInfo)
            {
                return;
            }

            // Raises with the name only, so it does not matter which instance the expression
            // refers to.
            RaisePropertyChanged(propertyInfo.Name);
        }
    }
}
