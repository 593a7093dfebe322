// Stand-in for DevExpress.Mvvm (DevExpress is not served on NuGet): the splash screen view model and the
// state-change event types that the callers use. Plain INotifyPropertyChanged code.
using System.ComponentModel;
using System.Linq.Expressions;

namespace DevExpress.Mvvm
{
    /// <summary>
    ///     Base view model with property change notification.
    /// </summary>
    public abstract class BindableBase : INotifyPropertyChanged
    {
        /// <summary>
        ///     Raised after a property value changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        ///     Raise <see cref="PropertyChanged"/> for the property named by the expression.
        /// </summary>
        protected void RaisePropertyChanged<T>(Expression<Func<T>> expression)
        {
            var member = (expression.Body as MemberExpression)?.Member.Name;
            RaisePropertyChanged(member);
        }

        /// <summary>
        ///     Raise <see cref="PropertyChanged"/> for a property name.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    ///     View model of a splash screen: status text, progress and indeterminate mode.
    /// </summary>
    public class DXSplashScreenViewModel : BindableBase
    {
        private string _status;
        private double _progress;
        private bool _isIndeterminate = true;

        /// <summary>
        ///     The status text.
        /// </summary>
        public string Status
        {
            get => _status;
            set
            {
                _status = value;
                RaisePropertyChanged(() => Status);
            }
        }

        /// <summary>
        ///     The progress in percent.
        /// </summary>
        public double Progress
        {
            get => _progress;
            set
            {
                _progress = value;
                RaisePropertyChanged(() => Progress);
            }
        }

        /// <summary>
        ///     Whether the progress is shown as running without a value.
        /// </summary>
        public bool IsIndeterminate
        {
            get => _isIndeterminate;
            set
            {
                _isIndeterminate = value;
                RaisePropertyChanged(() => IsIndeterminate);
            }
        }
    }

    /// <summary>
    ///     State of a splash screen.
    /// </summary>
    public enum SplashScreenState
    {
        Closed,
        Showing,
        Shown,
        Closing
    }

    /// <summary>
    ///     Old and new value of a changed property.
    /// </summary>
    public class PropertyValueChangedEventArgs<T> : EventArgs
    {
        /// <summary>
        ///     Create the event args.
        /// </summary>
        public PropertyValueChangedEventArgs(T oldValue, T newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        /// <summary>
        ///     The value before the change.
        /// </summary>
        public T OldValue { get; }

        /// <summary>
        ///     The value after the change.
        /// </summary>
        public T NewValue { get; }
    }

    /// <summary>
    ///     Handler of a property value change.
    /// </summary>
    public delegate void PropertyValueChangedEventHandler<T>(object sender, PropertyValueChangedEventArgs<T> e);
}
