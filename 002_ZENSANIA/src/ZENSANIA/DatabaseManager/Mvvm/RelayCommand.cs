/*
 * Implements ICommand over delegates: Execute runs the supplied action, CanExecute runs the
 * optional predicate, and CanExecuteChanged fires only when RaiseCanExecuteChanged is called.
 */
using System;
using System.Windows.Input;

namespace ZENSANIA.DatabaseManager.Mvvm;

public class RelayCommand : ICommand
{
    private readonly Func<bool> _canExecute;
    private readonly Action _execute;

    public RelayCommand(Action execute)
        : this(execute, null)
    {
    }

    public RelayCommand(Action execute, Func<bool> canExecute)
    {
        _execute = execute ?? throw new ArgumentNullException(nameof(execute));
        // A null predicate means the command can always execute.
        _canExecute = canExecute;
    }

    public event EventHandler CanExecuteChanged;

    public bool CanExecute(object parameter)
    {
        return _canExecute == null || _canExecute();
    }

    public void Execute(object parameter)
    {
        _execute();
    }

    public void RaiseCanExecuteChanged()
    {
        CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }
}

public class RelayCommand<T> : ICommand
{
    private readonly Func<T, bool> _canExecute;
    private readonly Action<T> _execute;

    public RelayCommand(Action<T> execute)
        : this(execute, null)
    {
    }

    public RelayCommand(Action<T> execute, Func<T, bool> canExecute)
    {
        _execute = execute ?? throw new ArgumentNullException(nameof(execute));
        _canExecute = canExecute;
    }

    public event EventHandler CanExecuteChanged;

    public bool CanExecute(object parameter)
    {
        // The parameter is converted before both the predicate and the action, so both see the
        // same typed value.
        return _canExecute == null || _canExecute(Convert(parameter));
    }

    public void Execute(object parameter)
    {
        _execute(Convert(parameter));
    }

    public void RaiseCanExecuteChanged()
    {
        CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Returns the parameter unchanged when it is already a T and returns default for null.
    /// Otherwise it tries ChangeType to T, or to the underlying type when T is nullable. With T
    /// int?, the string "5" becomes 5, while "abc" throws, is caught, and gives null; with T int it
    /// gives 0.
    /// </summary>
    private static T Convert(object parameter)
    {
        if (parameter is T typedParameter)
            return typedParameter;

        if (parameter == null)
            return default;

        var targetType = typeof(T);
        var underlyingType = Nullable.GetUnderlyingType(targetType) ?? targetType;

        try
        {
            return (T)System.Convert.ChangeType(parameter, underlyingType);
        }
        catch (Exception)
        {
            return default;
        }
    }
}
