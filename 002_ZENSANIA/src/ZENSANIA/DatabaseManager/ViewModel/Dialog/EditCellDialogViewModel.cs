using System;
using ZENSANIA.DatabaseManager.Mvvm;
using ZENSANIA.DataTransfer.DTO.Common;

namespace ZENSANIA.DatabaseManager.ViewModel.Dialog;

/// <summary>
/// Edits one cell of a query result. Saving hands the new value as an SQL literal to the update
/// callback of the query viewer, which runs the UPDATE for the row's primary key.
/// </summary>
public class EditCellDialogViewModel : ViewModelBase
{
    private readonly Func<string, OperationResult> _executeUpdate;
    private string _valueText;
    private bool _setToNull;
    private string _errorMessage;
    private RelayCommand _saveCommand;
    private RelayCommand _cancelCommand;

    public EditCellDialogViewModel(string tableName, string columnName, string columnType, bool isNullable,
        bool isPrimaryKey, object currentValue, Func<string, OperationResult> executeUpdate)
    {
        TableName = tableName;
        ColumnName = columnName;
        ColumnType = columnType;
        IsNullable = isNullable;
        IsPrimaryKey = isPrimaryKey;
        _executeUpdate = executeUpdate;
        _setToNull = currentValue == null || currentValue == DBNull.Value;
        _valueText = _setToNull ? string.Empty : Convert.ToString(currentValue, System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Raised with true after a successful save, with false on cancel.
    /// </summary>
    public event Action<bool> RequestClose;

    public string TableName { get; }
    public string ColumnName { get; }
    public string ColumnType { get; }
    public bool IsNullable { get; }
    public bool IsPrimaryKey { get; }

    public string Title => $"Edit {TableName}.{ColumnName} ({ColumnType})";

    public string ValueText
    {
        get => _valueText;
        set
        {
            _valueText = value;
            RaisePropertyChanged(() => ValueText);
        }
    }

    /// <summary>
    /// Stores NULL instead of the text (only for nullable columns).
    /// </summary>
    public bool SetToNull
    {
        get => _setToNull;
        set
        {
            _setToNull = value;
            RaisePropertyChanged(() => SetToNull);
        }
    }

    /// <summary>
    /// Error of the last save; null when there is none.
    /// </summary>
    public string ErrorMessage
    {
        get => _errorMessage;
        private set
        {
            _errorMessage = value;
            RaisePropertyChanged(() => ErrorMessage);
            RaisePropertyChanged(() => HasError);
        }
    }

    public bool HasError => !string.IsNullOrWhiteSpace(ErrorMessage);

    public RelayCommand SaveCommand => _saveCommand ??= new RelayCommand(Save_Execute, () => true);

    public RelayCommand CancelCommand => _cancelCommand ??= new RelayCommand(() => RequestClose?.Invoke(false), () => true);

    /// <summary>
    /// The new value as an SQL literal: NULL, or a Unicode string literal with doubled quotes
    /// (SQL Server converts it to the column's type).
    /// </summary>
    public string BuildValueLiteral()
    {
        return SetToNull ? "NULL" : "N'" + (ValueText ?? string.Empty).Replace("'", "''") + "'";
    }

    private void Save_Execute()
    {
        if (SetToNull && !IsNullable)
        {
            ErrorMessage = $"The column {ColumnName} does not allow NULL.";
            return;
        }

        OperationResult result = _executeUpdate(BuildValueLiteral());
        if (result is { Successful: true })
        {
            ErrorMessage = null;
            RequestClose?.Invoke(true);
            return;
        }

        ErrorMessage = result == null ? "The update returned no result." : result.ShortMessage + (result.GetException() is { } ex ? Environment.NewLine + ex.Message : string.Empty);
    }
}
