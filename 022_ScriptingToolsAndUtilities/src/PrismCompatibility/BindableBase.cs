using System.ComponentModel;

namespace PrismCompatibility;

/// <summary>
/// Base class for bindable models, in place of Prism's BindableBase: it raises PropertyChanged
/// so that views can observe a model.
/// </summary>
public abstract class BindableBase : INotifyPropertyChanged
{
    /// <summary>
    /// Raised when a property value changes.
    /// </summary>
    public event PropertyChangedEventHandler? PropertyChanged;
}
