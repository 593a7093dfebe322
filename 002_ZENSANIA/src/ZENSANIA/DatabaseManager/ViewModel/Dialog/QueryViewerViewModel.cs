/*
 * Backs a WPF query window for one SQL Server database. It lists the database's tables and the
 * selected table's columns, builds SQL text, runs it through a BackendClient, and shows the
 * returned DataTable with a free-text row filter. SetSmoServer must supply the connection and
 * database before LoadedCommand runs, because table loading, query execution and most CanExecute
 * checks read those two fields. Running a query records which table was selected, and the delete,
 * clear and cell-edit paths use that record and the table's primary-key columns to build DELETE
 * and UPDATE statements. Window layout is read from and written back to a UI-state store, and
 * hotkeys and a template-repository subscription are set up in the constructor and released in
 * Cleanup.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.DatabaseManager.Contracts.Model;
using ZENSANIA.DatabaseManager.Dialogs;
using ZENSANIA.DatabaseManager.Dialogs.Enum;
using ZENSANIA.DatabaseManager.Dialogs.Interface;
using ZENSANIA.DatabaseManager.Dialogs.Model;
using ZENSANIA.DatabaseManager.Helper;
using ZENSANIA.DatabaseManager.Mvvm;
using ZENSANIA.DatabaseManager.View.Dialog;
using HotkeyHelper.Model;
using WindowState = System.Windows.WindowState;

namespace ZENSANIA.DatabaseManager.ViewModel.Dialog
{
    public class QueryViewerViewModel : ViewModelBase
    {
        /// <summary>
        /// A locator created per instance. Every BackendClient in this class is built from its
        /// ServersGrid.SelectedConfiguration, and its UiState stores the window layout.
        /// </summary>
        private readonly ViewModelLocator _locator = new();

        /// <summary>
        /// A shared repository taken from StaticAppSettings. The constructor subscribes to its
        /// TemplatesChanged event and Cleanup unsubscribes, so Cleanup must run or the repository
        /// keeps a handler pointing at this instance.
        /// </summary>
        private readonly ScriptTemplateRepository _scriptTemplateRepository = StaticAppSettings.ScriptTemplateRepository;

        /// <summary>
        /// Name prefix for the hidden string column that EnsureResultSearchIndexColumn adds to a
        /// result table. IsResultSearchIndexColumn matches any name starting with it, including
        /// suffixed forms such as the prefix followed by _1.
        /// </summary>
        internal const string ResultSearchIndexColumnNamePrefix = "__ZENSANIA_QueryViewer_ResultSearchIndex";
        /// <summary>
        /// Key in DataTable.ExtendedProperties that stores the index column's actual name. A later
        /// filter on the same table reuses that column instead of adding another one.
        /// </summary>
        private const string ResultSearchIndexColumnNameProperty = "QueryViewer.ResultSearchIndexColumnName";

        /// <summary>
        /// Set only by SetSmoServer. Until then it is null, which keeps execute, select, delete and
        /// clear disabled through their CanExecute checks.
        /// </summary>
        private SQLServerConnection? _selectedSqlConnection;

        private SqlDatabase? _databasesGridSelectedSqlDatabase;

        private List<Table> _tables = null!;

        private ICollectionView _tablesView = null!;
        private string _tableSearchText = null!;

        private bool _tableSizesVisible;

        private Table? _selectedTable;

        /// <summary>
        /// The table that was selected when the last successful query ran. TryGetDeleteContext
        /// compares it by reference with _selectedTable, so after picking another table, delete and
        /// edit are refused until a query is run again.
        /// </summary>
        private Table? _resultSourceTable;

        /// <summary>
        /// Registered with HotkeyHelper in the constructor and unregistered by Id in Cleanup.
        /// </summary>
        private readonly WindowHotkey[] _hotkeys;

        private List<Column> _columns = null!;

        private ICollectionView _columnsView = null!;
        private string _columnSearchText = null!;

        private Column? _selectedColumn;

        /// <summary>
        /// The columns multi-selected in the column list. The select-columns commands join their
        /// names into the SELECT list.
        /// </summary>
        private List<Column> _selectedColumns = null!;

        private string _query = null!;

        private string _title = "Queryviewer";

        private ObservableCollection<string> _queryHistory = null!;
        private ObservableCollection<ScriptTemplate> _scriptTemplates = [];
        private ScriptTemplate? _selectedScriptTemplate;

        private DataTable _resultTable;
        private string _resultSearchText = null!;

        private string _selectedResultColumnName;

        private object _selectedResultCellValue;
        /// <summary>
        /// The rows selected in the result grid. It changes only through SetSelectedResultRows and
        /// starts empty, so Count checks never see null.
        /// </summary>
        private IReadOnlyList<DataRowView> _selectedResultRows = [];

        public string Title
        {
            get
            {
                return _title;
            }

            set
            {
                _title = value;
                RaisePropertyChanged(() => Title);
            }
        }

        /// <summary>
        /// Used as the owner of the dialogs opened by the commands.
        /// </summary>
        public Window? OwnerWindow { get; set; }

        public List<Table> Tables
        {
            get
            {
                return _tables;
            }

            // Replacing the list also replaces the default collection view and reattaches
            // FilterTable, because GetDefaultView returns a separate view for each source
            // collection. TablesView is raised after the view is rebuilt so bindings pick up the
            // new one.
            set
            {
                _tables = value;
                RaisePropertyChanged(() => Tables);
                // A null list leaves TablesView null. The TableSearchText setter's
                // null-conditional Refresh then does nothing.
                _tablesView = value == null ? null! : CollectionViewSource.GetDefaultView(value);
                if (_tablesView != null)
                {
                    _tablesView.Filter = FilterTable;
                }

                RaisePropertyChanged(() => TablesView);
            }
        }

        public ICollectionView TablesView => _tablesView;

        public string TableSearchText
        {
            get => _tableSearchText;
            set
            {
                // Unchanged text returns early, so the view is not refreshed for nothing.
                if (_tableSearchText == value)
                {
                    return;
                }

                _tableSearchText = value;
                RaisePropertyChanged(() => TableSearchText);
                // Refresh runs FilterTable again over every table, and FilterTable reads
                // _tableSearchText, so the field must be assigned before this call.
                _tablesView?.Refresh();
            }
        }

        public bool TableSizesVisible
        {
            get => _tableSizesVisible;
            set
            {
                if (_tableSizesVisible == value)
                {
                    return;
                }

                _tableSizesVisible = value;
                RaisePropertyChanged(() => TableSizesVisible);
            }
        }

        public Table? SelectedTable
        {
            get
            {
                return _selectedTable;
            }

            // The columns are loaded before the field is assigned, and LoadColums is given the
            // table directly. If loading fails, the selection still changes but Columns keeps the
            // earlier list. A null selection leaves Columns as it is.
            set
            {
                if (value != null)
                {
                    LoadColums(value);
                }

                _selectedTable = value;
                RaisePropertyChanged(() => SelectedTable);
            }
        }

        public List<Column> Columns
        {
            get
            {
                return _columns;
            }

            set
            {
                _columns = value;
                RaisePropertyChanged(() => Columns);
                // Same view rebuild as Tables: a new list gets its own default view with
                // FilterColumn attached, and then ColumnsView is raised.
                _columnsView = value == null ? null! : CollectionViewSource.GetDefaultView(value);
                if (_columnsView != null)
                {
                    _columnsView.Filter = FilterColumn;
                }

                RaisePropertyChanged(() => ColumnsView);
            }
        }

        public ICollectionView ColumnsView => _columnsView;

        public string ColumnSearchText
        {
            get => _columnSearchText;
            set
            {
                if (_columnSearchText == value)
                {
                    return;
                }

                _columnSearchText = value;
                RaisePropertyChanged(() => ColumnSearchText);
                _columnsView?.Refresh();
            }
        }

        public Column? SelectedColumn
        {
            get
            {
                return _selectedColumn;
            }

            set
            {
                _selectedColumn = value;
                RaisePropertyChanged(() => SelectedColumn);
            }
        }

        //  This one is for the MultiSelect properties.

        public List<Column> SelectedColumns
        {
            get
            {
                return _selectedColumns;
            }

            set
            {
                // This is a reference comparison, so a caller must assign a new list instance for
                // the change notification to fire.
                if (_selectedColumns == value)
                {
                    return;
                }

                _selectedColumns = value;
                RaisePropertyChanged(() => SelectedColumns);
            }
        }

        public string Query
        {
            get
            {
                return _query;
            }

            // Both execute and clear depend on Query not being blank, so their CanExecute state is
            // refreshed on every assignment, including assignments from commands and templates.
            set
            {
                _query = value;
                RaisePropertyChanged(() => Query);
                ExecuteQueryCommand.RaiseCanExecuteChanged();
                ClearQueryCommand.RaiseCanExecuteChanged();
            }
        }

        public ObservableCollection<string> QueryHistory
        {
            get
            {
                return _queryHistory;
            }

            // LoadLastQueryCommand needs at least two entries, so replacing the collection
            // refreshes its CanExecute.
            set
            {
                _queryHistory = value;
                RaisePropertyChanged(() => QueryHistory);
                LoadLastQueryCommand.RaiseCanExecuteChanged();
            }
        }

        public ObservableCollection<ScriptTemplate> ScriptTemplates
        {
            get => _scriptTemplates;

            set
            {
                if (_scriptTemplates == value)
                {
                    return;
                }

                _scriptTemplates = value;
                RaisePropertyChanged(() => ScriptTemplates);
            }
        }

        public ScriptTemplate? SelectedScriptTemplate
        {
            get => _selectedScriptTemplate;

            // Choosing a template copies its text into Query and replaces whatever was typed.
            // Setting the selection to null leaves Query unchanged.
            set
            {
                if (_selectedScriptTemplate == value)
                {
                    return;
                }

                _selectedScriptTemplate = value;
                RaisePropertyChanged(() => SelectedScriptTemplate);

                if (value != null)
                {
                    Query = value.Query;
                }
            }
        }

        public DataTable ResultTable
        {
            get
            {
                return _resultTable;
            }

            // The filter is applied again so the current search text also applies to a newly
            // loaded result.
            set
            {
                _resultTable = value;
                RaisePropertyChanged(() => ResultTable);
                ApplyResultFilter();
            }
        }

        public string ResultSearchText
        {
            get => _resultSearchText;
            set
            {
                if (_resultSearchText == value)
                {
                    return;
                }

                // The field is assigned before ApplyResultFilter, which reads _resultSearchText
                // instead of the property.
                _resultSearchText = value;

                RaisePropertyChanged(() => ResultSearchText);

                ApplyResultFilter();
            }
        }

        public string SelectedResultColumnName
        {
            get
            {
                return _selectedResultColumnName;
            }

            set
            {
                // This keeps SelectedColumn in step with the grid's current column by matching
                // names in Columns. If no column matches, SelectedColumn becomes null. A null
                // value leaves SelectedColumn unchanged.
                if (value != null && Columns != null)
                {
                    SelectedColumn = Columns.FirstOrDefault(x => x.ColumnName == value);
                }

                _selectedResultColumnName = value;
                RaisePropertyChanged(() => SelectedResultColumnName);
            }
        }

        public object SelectedResultCellValue
        {
            get
            {
                return _selectedResultCellValue;
            }

            set
            {
                _selectedResultCellValue = value;
                RaisePropertyChanged(() => SelectedResultCellValue);
            }
        }

        /// <summary>
        /// Read-only for bindings. The view pushes the grid selection through
        /// SetSelectedResultRows.
        /// </summary>
        public IReadOnlyList<DataRowView> SelectedResultRows => _selectedResultRows;

        //===================COMMANDS===================

        public RelayCommand LoadedCommand => _loadedCommand ??= new RelayCommand(LoadedCommand_Execute, () => true);
        private RelayCommand _loadedCommand = null!;

        /// <summary>
        /// Loads the table list without sizes, starts an empty history and puts the database name
        /// in the title. SetSmoServer must have been called first, because both the load and the
        /// title read the stored database.
        /// </summary>
        private void LoadedCommand_Execute()
        {
            LoadTables();
            QueryHistory = [];
            Title = "Queryviewer " + _databasesGridSelectedSqlDatabase.Name;
        }

        public RelayCommand ExecuteQueryCommand => _executeQueryCommand ??= new RelayCommand(ExecuteQueryCommand_Execute, () => _selectedSqlConnection != null && _databasesGridSelectedSqlDatabase != null && !string.IsNullOrWhiteSpace(Query));

        /// <summary>
        /// Runs Query on the calling thread between LoadingBar.Show and Hide. On success it
        /// replaces the result, records the source table and adds the query to the history. On
        /// failure it shows an exception dialog and keeps the previous result. The hotkeys and
        /// several commands call this method directly, so it also runs without consulting
        /// CanExecute.
        /// </summary>
        private void ExecuteQueryCommand_Execute()
        {
            LoadingBar.Show("Executing Query");
            BackendClient client = new(_locator.ServersGrid.SelectedConfiguration.ServerAdress, _locator.ServersGrid.SelectedConfiguration.IsLocalHost);
            OperationResult testResult = client.ExecuteQuery(_selectedSqlConnection, _databasesGridSelectedSqlDatabase, Query, out DataTable outputTable);
            if (testResult.Successful)
            {
                ResultTable = outputTable;
                // This records whichever table is selected, whatever table the SQL text actually
                // reads. TryGetDeleteContext relies on this record.
                _resultSourceTable = _selectedTable;

                // The ??= creates the history if LoadedCommand has not run yet. All returns true
                // on an empty list, so the first query is always added. Duplicates are detected by
                // exact, case-sensitive string equality.
                if ((QueryHistory ??= []).All(s => s != Query))
                {
                    QueryHistory.Add(Query);
                }

                // Adding to the ObservableCollection does not go through the QueryHistory setter,
                // so the command state is refreshed here.
                LoadLastQueryCommand.RaiseCanExecuteChanged();
            }
            else
            {
                ExceptionDialog exceptionDialog = new(testResult.GetException(), SaveErrorReportType.NoErrorReportVisible, "Error Executing Query");
                exceptionDialog.QuitEvent += dialog => dialog.Close();
                exceptionDialog.ShowDialog();
            }

            LoadingBar.Hide();
        }

        public RelayCommand ClearQueryCommand => _clearQueryCommand ??= new RelayCommand(ClearQueryCommand_Execute, () => !string.IsNullOrWhiteSpace(Query));

        private void ClearQueryCommand_Execute()
        {
            // Going through the setter disables execute and clear in the same step.
            Query = null;
        }

        public RelayCommand LoadLastQueryCommand => _loadLastQueryCommand ??= new RelayCommand(LoadLastQueryCommand_Execute, () => QueryHistory != null && QueryHistory.Count > 1);

        private void LoadLastQueryCommand_Execute()
        {
            // This reads the entry before the last. For example, history [A, B, C] has Count 3, so
            // index 1 is read and B is loaded and run. B is already in the history, so nothing is
            // added and the list stays [A, B, C].
            int lastIndex = QueryHistory.Count;
            Query = QueryHistory[lastIndex - 2];
            ExecuteQueryCommand.Execute(null);
        }

        public RelayCommand OpenScriptTemplateManager => _openScriptTemplateManager ??= new RelayCommand(OpenScriptTemplateManager_Execute, () => true);

        /// <summary>
        /// Opens the template manager modally. When it closes, the chosen template's Id is read,
        /// the manager view model is cleaned up, and the list is rebuilt with that template
        /// selected. Selecting it copies its text into Query.
        /// </summary>
        private void OpenScriptTemplateManager_Execute()
        {
            ScriptTemplateManagerViewModel vm = new();
            ScriptTemplateManagerDialog dialog =
            new()
            {
                DataContext = vm
            };

            dialog.Closed += (_, _) =>
            {
                // The Id is captured before vm.Cleanup runs, so the selection is read while the
                // manager view model is still intact.
                Guid? selectedTemplateId = vm.SelectedTemplate?.Id;

                vm.Cleanup();

                LoadScriptTemplates(selectedTemplateId);
            };
            dialog.ShowDialog();
        }

        public RelayCommand<string> ExecuteSelectedQuery => _executeSelectedQuery ??= new RelayCommand<string>(ExecuteSelectedQuery_Execute, (obj) => true);

        /// <summary>
        /// Sets Query to the given text and runs it straight away through ExecuteQueryCommand.
        /// </summary>
        private void ExecuteSelectedQuery_Execute(string query)
        {
            Query = query;
            ExecuteQueryCommand.Execute(null);
        }

        public RelayCommand<object> SelectFromTable => _selectFromTable ??= new RelayCommand<object>(SelectFromTable_Execute, i => _selectedSqlConnection != null && _databasesGridSelectedSqlDatabase != null && _selectedTable != null);

        /// <summary>
        /// A null count omits TOP. A count such as 100 gives "Select TOP 100 * from [Orders] ".
        /// Names that already start with '[' are left as they are, so an already bracketed name is
        /// not wrapped twice.
        /// </summary>
        private void SelectFromTable_Execute(object count)
        {
            string rowcount = count != null ? $"TOP {count}" : "";
            string tableName = _selectedTable.TableName;
            if (!tableName.StartsWith('['))
            {
                tableName = "[" + tableName + "]";
            }

            Query = $"Select {rowcount} * from {tableName} ";
            ExecuteQueryCommand.Execute(null);
        }

        public RelayCommand<object> SelectColumnsFromTable => _selectColumnsFromTable ??= new RelayCommand<object>(SelectColumnsFromTable_Execute,
            _ => _selectedSqlConnection != null && _databasesGridSelectedSqlDatabase != null && _selectedTable != null);

        /// <summary>
        /// Each selected column is bracketed and the names are joined by commas. For example, Id
        /// and Name become "[Id],[Name]". The count argument works as in SelectFromTable.
        /// </summary>
        private void SelectColumnsFromTable_Execute(object count)
        {
            string rowcount = count != null ? $"TOP {count}" : "";
            string columns = string.Join(",", SelectedColumns.Select(x => "[" + x.ColumnName + "]"));
            string tableName = _selectedTable.TableName;
            if (!tableName.StartsWith('['))
            {
                tableName = "[" + tableName + "]";
            }

            Query = $"Select {rowcount} {columns} from {tableName} ";
            ExecuteQueryCommand.Execute(null);
        }

        public RelayCommand<object> SelectColumnsFromTableDirect => _selectColumnsFromTableDirect ??= new RelayCommand<object>(SelectColumnsFromTableDirect_Execute,
            _ => _selectedSqlConnection != null && _databasesGridSelectedSqlDatabase != null && _selectedTable != null);

        /// <summary>
        /// This variant ignores its argument and always limits the result to the first 1000 rows.
        /// </summary>
        private void SelectColumnsFromTableDirect_Execute(object count)
        {
            string columns = string.Join(",", SelectedColumns.Select(x => "[" + x.ColumnName + "]"));
            string tableName = _selectedTable.TableName;
            if (!tableName.StartsWith('['))
            {
                tableName = "[" + tableName + "]";
            }

            Query = $"Select TOP 1000 {columns} from {tableName} ";
            ExecuteQueryCommand.Execute(null);
        }

        public RelayCommand<object> AddWhereClause => _addWhereClause ??= new RelayCommand<object>(AddWhereClause_Execute,
            obj => _selectedSqlConnection != null && _databasesGridSelectedSqlDatabase != null && _selectedTable != null);

        /// <summary>
        /// A non-null argument is a clicked result-cell value. It selects the grid's current column
        /// and fills the condition box with that value. Otherwise the column comes from the column
        /// list. Without a column name, nothing happens.
        /// </summary>
        private void AddWhereClause_Execute(object obj)
        {
            string columnName = obj != null ? SelectedResultColumnName : SelectedColumn?.ColumnName;
            if (columnName == null)
            {
                return;
            }
            Dictionary<string, IDialogFormElement> dialogFormElements = new()
            {
                {
                    "Operator", new ComboboxFormElement
                    {
                        ItemSource = ["=", "!=", "<", ">", "LIKE"],
                        ElementWidth = 250,
                        ElementDescription = "Operator",
                        SelectedItem = "="
                    }
                },

                {
                    "Condition", new TextBoxFormElement
                    {
                        ElementDescription = "Condition",
                        Text = obj != null ? obj.ToString() : null
                    }
                }
            };

            OldFormDialog dialog = new("Add Condition for " + columnName, "Here you cann add a condition for column " + columnName, dialogFormElements);
            if (dialog.Dialog.ShowDialog(MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                // The keys "Operator" and "Condition" must match the dictionary keys above, or the
                // lookups throw.
                object? leftOperator = ((ComboboxFormElement)dialog.DialogFormElements["Operator"]).SelectedItem;
                string rightOperator = ((TextBoxFormElement)dialog.DialogFormElements["Condition"]).Text;
                // LIKE wraps the condition in % so it matches anywhere in the value. For example,
                // condition abc becomes '%abc%'.
                if (leftOperator.ToString() == "LIKE")
                {
                    rightOperator = "%" + rightOperator + "%";
                }

                string tableName = _selectedTable.TableName;
                if (!tableName.StartsWith('['))
                {
                    tableName = "[" + tableName + "]";
                }
                // The $$ raw literal treats single braces as text and fills in {{ }} holes. Single
                // quotes in the condition are doubled, so O'Brien becomes 'O''Brien'. The column
                // name is inserted without brackets, and the new query replaces the current one
                // and selects all columns.
                Query = $$"""
                        Select * from {{tableName}}
                        WHERE {{columnName}} {{leftOperator}} '{{rightOperator?.Replace("'", "''")}}'
                        """;
                ExecuteQueryCommand.Execute(null);
            }
        }

        public RelayCommand<object> CopyResultCellValue => _copyResultCellValue ??= new RelayCommand<object>(CopyResultCellValue_Execute, (obj) => true);

        /// <summary>
        /// A null cell value copies an empty string. Passing false to SetDataObject means the text
        /// is not kept on the clipboard after the application exits. Clipboard failures are shown
        /// in a message box instead of propagating.
        /// </summary>
        private void CopyResultCellValue_Execute(object obj)
        {
            try
            {
                string clipboardText = obj?.ToString() ?? string.Empty;
                Clipboard.SetDataObject(clipboardText, false);
            }
            catch (Exception ex)
            {
                _ = DXMessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        public RelayCommand LoadTableContentSizes => _loadTableContentSizes ??= new RelayCommand(LoadTableContentSizes_Execute, () => true);

        /// <summary>
        /// After confirmation, the table list is reloaded with record counts and sizes. LoadTables
        /// then sets TableSizesVisible to true.
        /// </summary>
        private void LoadTableContentSizes_Execute()
        {
            MessageBoxResult continueDecision = DXMessageBox.Show(
                "Loading table sizes can take a long time, depending oh the database. \n\n" +
                "Do you want to continue?",
                "Confirm",
                MessageBoxButton.YesNo,
                MessageBoxImage.Question,
                MessageBoxResult.None,
                OwnerWindow);

            if (continueDecision == MessageBoxResult.Yes)
            {
                LoadingBar.Show("Loading Table Sizes");
                LoadTables(true);
                LoadingBar.Hide();
            }
        }

        public RelayCommand DeleteSelectedResultRows => _deleteSelectedResultRows ??= new RelayCommand(DeleteSelectedResultRows_Execute, DeleteSelectedResultRows_CanExecute);

        /// <summary>
        /// This checks only the connection, the database and a non-empty selection. The table and
        /// primary-key checks run at execute time in TryGetDeleteContext.
        /// </summary>
        private bool DeleteSelectedResultRows_CanExecute()
        {
            return _selectedSqlConnection != null
                && _databasesGridSelectedSqlDatabase != null
                && _selectedResultRows is { Count: > 0 };
        }

        private void DeleteSelectedResultRows_Execute()
        {
            // The selection is copied so that a selection change during the dialogs cannot alter
            // the set of rows that is deleted.
            List<DataRowView> rows = _selectedResultRows.ToList();
            if (rows.Count == 0)
            {
                return;
            }

            // Validate once against the first row – all selected rows come from the same result set.
            if (!TryGetDeleteContext(rows[0], out List<Column>? primaryKeys, out string? validationError))
            {
                _ = DXMessageBox.Show(validationError, "Delete Rows", MessageBoxButton.OK, MessageBoxImage.Information, MessageBoxResult.None, OwnerWindow);
                return;
            }

            // TryGetDeleteContext has already rejected a null table, so the null-forgiving
            // operator holds here.
            string tableName = _selectedTable!.TableName;
            System.Text.StringBuilder message = new();
            message.AppendLine($"You are about to permanently delete {rows.Count} row(s) from table \"{tableName}\".");
            message.AppendLine();
            message.AppendLine("This action cannot be undone and is irreversible.");

            string primaryKeySummary = BuildPrimaryKeySummaries(rows, primaryKeys!);
            if (!string.IsNullOrEmpty(primaryKeySummary))
            {
                message.AppendLine();
                message.Append(primaryKeySummary);
            }

            message.AppendLine();
            message.Append("Do you want to continue?");

            MessageBoxResult result = DXMessageBox.Show(
                message.ToString(),
                "Permanently Delete Rows",
                MessageBoxButton.YesNo,
                MessageBoxImage.Warning,
                MessageBoxResult.None,
                OwnerWindow);

            if (result != MessageBoxResult.Yes)
            {
                return;
            }

            // All rows are removed in one statement. For example, rows with Id 1 and 2 give DELETE
            // FROM [T] WHERE ([Id] = N'1') OR ([Id] = N'2').
            string sql = BuildDeleteRowsSql(rows, primaryKeys!);
            if (!ExecuteNonQuery(sql, "Deleting rows", "Error Deleting Rows"))
            {
                return;
            }

            // This runs only after the statement succeeded. A failed delete leaves the grid and
            // the selection untouched.
            RefreshAfterDataChange();
        }

        public RelayCommand ClearTable => _clearTable ??= new RelayCommand(ClearTable_Execute, ClearTable_CanExecute);

        private bool ClearTable_CanExecute()
        {
            return _selectedSqlConnection != null
                && _databasesGridSelectedSqlDatabase != null
                && _selectedTable != null;
        }

        /// <summary>
        /// Asks for confirmation, deletes every row of the selected table, reloads sizes if they
        /// were showing, and then reloads the grid. The record count line appears only when sizes
        /// were loaded and the count is positive.
        /// </summary>
        private void ClearTable_Execute()
        {
            string tableName = _selectedTable!.TableName;
            System.Text.StringBuilder message = new();

            message.AppendLine($"You are about to permanently delete ALL records from table \"{tableName}\".");
            if (_tableSizesVisible && _selectedTable.Records > 0)
            {
                message.AppendLine($"Approximately {_selectedTable.Records:N0} record(s) will be removed.");
            }

            message.AppendLine();
            message.AppendLine("This action cannot be undone and is irreversible.");
            message.AppendLine();
            message.Append("Do you want to continue?");

            MessageBoxResult result = DXMessageBox.Show(
                message.ToString(),
                "Clear Table",
                MessageBoxButton.YesNo,
                MessageBoxImage.Warning,
                MessageBoxResult.None,
                OwnerWindow);

            if (result != MessageBoxResult.Yes)
            {
                return;
            }

            // A failed statement returns here, so neither the sizes nor the grid are reloaded.
            if (!ExecuteNonQuery(BuildClearTableSql(), "Clearing table", "Error Clearing Table"))
            {
                return;
            }

            // Refresh the sizes only after a successful clear if sizes were previously loaded.
            if (_tableSizesVisible)
            {
                LoadTables(true);
            }

            // The current result set no longer reflects the database - re-run the last SELECT query or, if there is none, load the top 1000 rows.
            if (string.IsNullOrWhiteSpace(Query) || !Query.TrimStart().StartsWith("SELECT", StringComparison.OrdinalIgnoreCase))
            {
                // Calls the method directly with 1000, giving a TOP 1000 select of the selected
                // table, without going through the command's CanExecute.
                SelectFromTable_Execute(1000);
            }
            else
            {
                ExecuteQueryCommand_Execute();
            }
        }

        public override void Cleanup()
        {
            // Releases both registrations made in the constructor. Without this, the shared
            // repository and the hotkey helper keep references to this instance.
            _scriptTemplateRepository.TemplatesChanged -= ScriptTemplateRepositoryOnTemplatesChanged;
            Array.ForEach(_hotkeys, hotkey => HotkeyHelper.HotkeyHelper.UnregisterKey(hotkey.Id));
            base.Cleanup();
        }

        public void SetSelectedResultRows(IReadOnlyList<DataRowView> rows)
        {
            // Null is stored as an empty array, so later Count checks and ToList calls work. The
            // delete command is refreshed because its CanExecute depends on the row count.
            _selectedResultRows = rows ?? Array.Empty<DataRowView>();
            RaisePropertyChanged(() => SelectedResultRows);
            DeleteSelectedResultRows?.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Edits one result cell through a dialog. It uses the same checks as delete (table
        /// selected, result taken from it, primary key present in the result). The column must also
        /// belong to Columns. The dialog receives a callback that builds and runs an UPDATE keyed
        /// on this row's primary-key values.
        /// </summary>
        public void EditResultCell(DataRowView? rowView, string columnName)
        {
            if (rowView == null || string.IsNullOrEmpty(columnName))
            {
                return;
            }

            if (!TryGetDeleteContext(rowView, out List<Column>? primaryKeyColumns, out string? validationError))
            {
                _ = DXMessageBox.Show(validationError, "Edit Value", MessageBoxButton.OK, MessageBoxImage.Information, MessageBoxResult.None, OwnerWindow);
                return;
            }

            Column? column = Columns?.FirstOrDefault(c => c.ColumnName == columnName);
            if (column == null)
            {
                _ = DXMessageBox.Show("The selected column does not belong to the current table and cannot be edited.", "Edit Value", MessageBoxButton.OK, MessageBoxImage.Information, MessageBoxResult.None, OwnerWindow);
                return;
            }

            // The current value is read from the row view before the dialog opens and is passed
            // along as the value to show and edit.
            object currentValue = rowView[columnName];

            EditCellDialogViewModel dialogViewModel = new(
                _selectedTable!.TableName,
                columnName,
                column.ColumnType,
                column.Nullable,
                column.IsPrimaryKey,
                currentValue,
                executeUpdate: valueLiteral =>
                {
                    // The key values are read from the captured row when the callback runs. For
                    // example, Id 5 gives [Id] = N'5', and several keys are joined by AND.
                    string whereClause = string.Join(" AND ", primaryKeyColumns!.Select(pk => BuildEqualityCondition(pk.ColumnName, rowView[pk.ColumnName])));
                    // valueLiteral is inserted as is, so the dialog view model must supply ready
                    // SQL text. For example, UPDATE [T] SET [Name] = N'x' WHERE [Id] = N'5'.
                    string updateQuery = $"UPDATE {BracketIdentifier(_selectedTable.TableName)} SET {BracketIdentifier(columnName)} = {valueLiteral} WHERE {whereClause}";

                    BackendClient client = new(_locator.ServersGrid.SelectedConfiguration.ServerAdress, _locator.ServersGrid.SelectedConfiguration.IsLocalHost);
                    return client.ExecuteQuery(_selectedSqlConnection, _databasesGridSelectedSqlDatabase, updateQuery, out _);
                });

            EditCellDialog dialog = new()
            {
                DataContext = dialogViewModel,
                Owner = OwnerWindow
            };

            bool? dialogResult = dialog.ShowDialog();

            // Refresh only after the user explicitly chose to save the change.
            if (dialogResult == true && !string.IsNullOrWhiteSpace(Query))
            {
                // Running the query again replaces ResultTable with fresh data from the server.
                ExecuteQueryCommand_Execute();
            }
        }

        //===================VISUAL===================

        public double WindowWidth
        {
            get => _windowWidth;
            set
            {
                // Zero or negative widths are dropped, so they are neither stored nor raised.
                if (value > 0)
                {
                    _windowWidth = value;
                    RaisePropertyChanged(() => WindowWidth);
                    // The invariant culture keeps the decimal separator fixed, so LoadUiState can
                    // parse the value back under any locale.
                    _locator.UiState.SetValue(UiStateArea.TableContentsWindow, "WindowWidth", value.ToString(System.Globalization.CultureInfo.InvariantCulture));
                }
            }
        }
        /// <summary>
        /// The default used when the store has no usable width.
        /// </summary>
        private double _windowWidth = 1280;

        public double WindowHeight
        {
            get => _windowHeight;
            set
            {
                if (value > 0)
                {
                    _windowHeight = value;
                    RaisePropertyChanged(() => WindowHeight);
                    _locator.UiState.SetValue(UiStateArea.TableContentsWindow, "WindowHeight", value.ToString(System.Globalization.CultureInfo.InvariantCulture));
                }
            }
        }
        private double _windowHeight = 820;

        public double WindowLeft
        {
            get => _windowLeft;
            set
            {
                // Position values are stored without checks. LoadUiState validates them against
                // the screen when they are read back.
                _windowLeft = value;
                RaisePropertyChanged(() => WindowLeft);
                _locator.UiState.SetValue(UiStateArea.TableContentsWindow, "WindowLeft", value.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
        }

        public double WindowTop
        {
            get => _windowTop;
            set
            {
                _windowTop = value;
                RaisePropertyChanged(() => WindowTop);
                _locator.UiState.SetValue(UiStateArea.TableContentsWindow, "WindowTop", value.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
        }

        public WindowState WindowState
        {
            get => _windowState;
            set
            {
                _windowState = value;
                RaisePropertyChanged(() => WindowState);
                // Stored as the enum name, which Enum.TryParse in LoadUiState reads back.
                _locator.UiState.SetValue(UiStateArea.TableContentsWindow, "WindowState", value.ToString());
            }
        }

        public GridLength TablesPaneWidth
        {
            get => _tablesPaneWidth;
            set
            {
                _tablesPaneWidth = value;
                RaisePropertyChanged(() => TablesPaneWidth);
                // Written in the format GridLengthToString produces, which ParseGridLength reads
                // back.
                _locator.UiState.SetValue(UiStateArea.TableContentsWindow, "TablesPaneWidth", GridLengthToString(value));
            }
        }

        public GridLength TablesRowHeight
        {
            get => _tablesRowHeight;
            set
            {
                _tablesRowHeight = value;
                RaisePropertyChanged(() => TablesRowHeight);
                _locator.UiState.SetValue(UiStateArea.TableContentsWindow, "TablesRowHeight", GridLengthToString(value));
            }
        }

        public GridLength QueryRowHeight
        {
            get => _queryRowHeight;
            set
            {
                _queryRowHeight = value;
                RaisePropertyChanged(() => QueryRowHeight);
                _locator.UiState.SetValue(UiStateArea.TableContentsWindow, "QueryRowHeight", GridLengthToString(value));
            }
        }

        public QueryViewerViewModel()
        {
            // The layout is read before anything else, filling the backing fields while the change
            // notifications are still irrelevant.
            LoadUiState();
            SelectedColumns = [];

            // F5 and Ctrl+R both call ExecuteQueryCommand_Execute directly and are limited to the
            // QueryViewer window type. They therefore run even when the command's CanExecute would
            // be false.
            _hotkeys = [new WindowHotkey(Key.F5, (_) => ExecuteQueryCommand_Execute(), hotkeyWindowType: typeof(QueryViewer)), new WindowHotkey(Key.R, (_) => ExecuteQueryCommand_Execute(), ModifierKeys.Control, hotkeyWindowType: typeof(QueryViewer))];
            HotkeyHelper.HotkeyHelper.AddHotkey(_hotkeys);

            _scriptTemplateRepository.TemplatesChanged += ScriptTemplateRepositoryOnTemplatesChanged;
            // The subscription comes before EnsureLoaded. A load failure only shows a message, and
            // LoadScriptTemplates still fills the list from whatever Templates holds.
            Result loadTemplatesResult = _scriptTemplateRepository.EnsureLoaded();
            if (!loadTemplatesResult.Successful)
            {
                _ = DXMessageBox.Show(loadTemplatesResult.ShortMessage ?? "Could not load script templates.", "Script Templates", MessageBoxButton.OK, MessageBoxImage.Error);
            }

            LoadScriptTemplates();
        }

        /// <summary>
        /// Writes the backing fields directly rather than the properties, so nothing is written
        /// back to the store and no change is raised. Values that are missing or fail to parse keep
        /// the field initializers, such as 1280 by 820, and stored sizes of zero or less also fall
        /// back to those numbers.
        /// </summary>
        private void LoadUiState()
        {
            IUiStatePersistenceService ui = _locator.UiState;
            if (double.TryParse(ui.GetValue(UiStateArea.TableContentsWindow, "WindowWidth"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double w))
            {
                _windowWidth = w > 0 ? w : 1280;
            }
            if (double.TryParse(ui.GetValue(UiStateArea.TableContentsWindow, "WindowHeight"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double h))
            {
                _windowHeight = h > 0 ? h : 820;
            }
            if (double.TryParse(ui.GetValue(UiStateArea.TableContentsWindow, "WindowLeft"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double l))
            {
                _windowLeft = l;
            }
            if (double.TryParse(ui.GetValue(UiStateArea.TableContentsWindow, "WindowTop"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double t))
            {
                _windowTop = t;
            }
            // A missing or unknown value fails to parse and falls back to Normal.
            if (Enum.TryParse(ui.GetValue(UiStateArea.TableContentsWindow, "WindowState"), out WindowState ws))
            {
                _windowState = ws;
            }
            else
            {
                _windowState = WindowState.Normal;
            }

            double virtualScreenLeft = SystemParameters.VirtualScreenLeft;
            double virtualScreenTop = SystemParameters.VirtualScreenTop;
            double virtualScreenWidth = SystemParameters.VirtualScreenWidth;
            double virtualScreenHeight = SystemParameters.VirtualScreenHeight;

            // Both coordinates are reset to 100 when either one is NaN, lies before the virtual
            // screen, or lies within 100 pixels of its right or bottom edge. For example, with
            // left 0 and width 1920, a stored left of 1850 exceeds 1820 and is reset.
            if (double.IsNaN(_windowLeft) ||
                _windowLeft < virtualScreenLeft ||
                _windowLeft > virtualScreenLeft + virtualScreenWidth - 100 ||
                double.IsNaN(_windowTop) ||
                _windowTop < virtualScreenTop ||
                _windowTop > virtualScreenTop + virtualScreenHeight - 100)
            {
                _windowLeft = 100;
                _windowTop = 100;
            }

            // Stored lengths fall back to pixel defaults. Star values are replaced below, so only
            // pixel and Auto lengths survive.
            _tablesPaneWidth = ParseGridLength(ui.GetValue(UiStateArea.TableContentsWindow, "TablesPaneWidth"), new GridLength(260, GridUnitType.Pixel));
            _tablesRowHeight = ParseGridLength(ui.GetValue(UiStateArea.TableContentsWindow, "TablesRowHeight"), new GridLength(200, GridUnitType.Pixel));
            _queryRowHeight = ParseGridLength(ui.GetValue(UiStateArea.TableContentsWindow, "QueryRowHeight"), new GridLength(240, GridUnitType.Pixel));

            if (_tablesPaneWidth.IsStar)
            {
                _tablesPaneWidth = new GridLength(260, GridUnitType.Pixel);
            }

            if (_tablesRowHeight.IsStar)
            {
                _tablesRowHeight = new GridLength(200, GridUnitType.Pixel);
            }

            if (_queryRowHeight.IsStar)
            {
                _queryRowHeight = new GridLength(240, GridUnitType.Pixel);
            }
        }

        /// <summary>
        /// Accepts "*" as 1 star, "2.5*" as 2.5 star, "Auto" in any case, and a plain number as
        /// pixels, all with the invariant culture. Empty or unparsable text, including a
        /// non-numeric prefix before "*", returns the default.
        /// </summary>
        private GridLength ParseGridLength(string val, GridLength defaultLength)
        {
            if (string.IsNullOrEmpty(val))
            {
                return defaultLength;
            }
            try
            {
                if (val.EndsWith("*"))
                {
                    if (val == "*")
                    {
                        return new GridLength(1, GridUnitType.Star);
                    }
                    if (double.TryParse(val[..^1], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out double d))
                    {
                        return new GridLength(d, GridUnitType.Star);
                    }
                }
                else if (val.Equals("Auto", StringComparison.OrdinalIgnoreCase))
                {
                    return GridLength.Auto;
                }
                else if (double.TryParse(val, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out double d))
                {
                    return new GridLength(d, GridUnitType.Pixel);
                }
            }
            catch (Exception) { }
            return defaultLength;
        }

        /// <summary>
        /// The inverse of ParseGridLength. For example, 2 star becomes "2*", Auto becomes "Auto"
        /// and 260 pixels becomes "260".
        /// </summary>
        private string GridLengthToString(GridLength length)
        {
            if (length.IsStar)
            {
                return length.Value.ToString(System.Globalization.CultureInfo.InvariantCulture) + "*";
            }
            if (length.IsAuto)
            {
                return "Auto";
            }
            return length.Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Builds new ScriptTemplate instances from each repository item's fields, sorts them by
        /// name with null names treated as empty, and replaces the collection. A given Id selects
        /// the matching template, or null if it is gone. Without an Id, the selection property is
        /// left as it was.
        /// </summary>
        private void LoadScriptTemplates(Guid? preferredTemplateId = null)
        {
            List<ScriptTemplate> orderedTemplates = _scriptTemplateRepository.Templates
                .Select(x => new ScriptTemplate(x.Id, x.Name, x.Query, x.CreatedAt, x.UpdatedAt))
                .OrderBy(x => x.Name ?? string.Empty)
                .ToList();

            ScriptTemplates = new ObservableCollection<ScriptTemplate>(orderedTemplates);

            if (preferredTemplateId.HasValue)
            {
                SelectedScriptTemplate = ScriptTemplates.FirstOrDefault(t => t.Id == preferredTemplateId.Value);
            }
        }

        private void ScriptTemplateRepositoryOnTemplatesChanged(object? sender, EventArgs e)
        {
            // The Id is read before the rebuild, so the current choice survives changes to the
            // repository.
            Guid? selectedTemplateId = SelectedScriptTemplate?.Id;
            LoadScriptTemplates(selectedTemplateId);
        }

        //===================METHODS===================

        public void SetSmoServer(SQLServerConnection selectedSqlConnection, SqlDatabase databasesGridSelectedSqlDatabase)
        {
            // Both values are only stored here. Tables are loaded later by LoadedCommand.
            _selectedSqlConnection = selectedSqlConnection;
            _databasesGridSelectedSqlDatabase = databasesGridSelectedSqlDatabase;
        }

        private void LoadTables(bool includeSizes = false)
        {
            // A new client is created for each call from the currently selected server
            // configuration.
            BackendClient client = new(_locator.ServersGrid.SelectedConfiguration.ServerAdress, _locator.ServersGrid.SelectedConfiguration.IsLocalHost);

            OperationResult allTablesResult = client.GetAllTables(_selectedSqlConnection, _databasesGridSelectedSqlDatabase, out List<Table> outputTables,
                                    new Contracts.Model.MethodOptionClasses.GetAllTablesAdvancedOptions()
                                    {
                                        IncludeRecordCount = includeSizes,
                                        IncludeTableSize = includeSizes,
                                    });

            // On success, assigning Tables rebuilds the filtered view. On failure, the existing
            // list stays and an exception dialog is shown.
            if (allTablesResult.Successful)
            {
                Tables = outputTables;
            }
            else
            {
                ExceptionDialog exceptionDialog = new(allTablesResult.GetException(), SaveErrorReportType.NoErrorReportVisible, "Error Loading Tables");
                exceptionDialog.QuitEvent += dialog => dialog.Close();
                exceptionDialog.ShowDialog();
            }

            // This is set from the argument even when loading failed.
            TableSizesVisible = includeSizes;
        }

        private void LoadColums(Table selectedTable)
        {
            BackendClient client = new(_locator.ServersGrid.SelectedConfiguration.ServerAdress, _locator.ServersGrid.SelectedConfiguration.IsLocalHost);
            // A failure keeps the previous Columns list and shows an exception dialog.
            OperationResult result = client.GetAllColums(_selectedSqlConnection, _databasesGridSelectedSqlDatabase, selectedTable, out List<Column> columns);
            if (result.Successful)
            {
                Columns = columns;
            }
            else
            {
                ExceptionDialog exceptionDialog = new(result.GetException(), SaveErrorReportType.NoErrorReportVisible, "Error Loading Columns");
                exceptionDialog.QuitEvent += dialog => dialog.Close();
                exceptionDialog.ShowDialog();
            }
        }
        #region Tables view filter

        /// <summary>
        /// Blank search text shows every table. Otherwise it is a case-insensitive substring match,
        /// so "ord" matches "Orders". Tables with a null name are hidden while a search is active.
        /// </summary>
        private bool FilterTable(object item)
        {
            if (string.IsNullOrWhiteSpace(_tableSearchText))
            {
                return true;
            }

            return item is Table t && (t.TableName?.Contains(_tableSearchText, StringComparison.OrdinalIgnoreCase) ?? false);
        }

        #endregion

        #region Columns view filter

        /// <summary>
        /// Same rule as FilterTable, applied to column names.
        /// </summary>
        private bool FilterColumn(object item)
        {
            if (string.IsNullOrWhiteSpace(_columnSearchText))
            {
                return true;
            }

            return item is Column c && (c.ColumnName?.Contains(_columnSearchText, StringComparison.OrdinalIgnoreCase) ?? false);
        }

        #endregion

        #region  Result view filter

        /// <summary>
        /// Filters result rows through DataView.RowFilter against a hidden lowercase index column.
        /// Blank text clears the filter. Otherwise the text is lowercased, quotes are doubled, and
        /// [, % and * are bracketed so RowFilter's LIKE treats them as literal characters. For
        /// example, "50%" becomes the pattern '%50[%]%'.
        /// </summary>
        private void ApplyResultFilter()
        {
            if (_resultTable == null)
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(_resultSearchText))
            {
                _resultTable.DefaultView.RowFilter = string.Empty;
                return;
            }

            // The index column is built on the first non-blank search and then reused, so later
            // keystrokes only change the filter string.
            string resultSearchIndexColumnName = EnsureResultSearchIndexColumn(_resultTable);
            string escapedSearchText = _resultSearchText.ToLowerInvariant().Replace("'", "''").Replace("[", "[[]").Replace("%", "[%]").Replace("*", "[*]");
            _resultTable.DefaultView.RowFilter =
                $"[{resultSearchIndexColumnName.Replace("]", "]]")}] LIKE '%{escapedSearchText}%'";
        }

        /// <summary>
        /// Joins a row's non-null values with single spaces using the current culture, then
        /// lowercases the result. For example, a row (5, null, "Alice") yields "5 alice". Skipping
        /// nulls means no extra spaces are added for empty cells.
        /// </summary>
        private static string BuildResultSearchIndex(DataRow row, DataColumn[] columns)
        {
            StringBuilder searchIndex = new();
            foreach (DataColumn column in columns)
            {
                object value = row[column];
                if (value == null || value == DBNull.Value)
                {
                    continue;
                }

                if (searchIndex.Length > 0)
                {
                    searchIndex.Append(' ');
                }

                searchIndex.Append(Convert.ToString(value, System.Globalization.CultureInfo.CurrentCulture));
            }

            return searchIndex.ToString().ToLowerInvariant();
        }

        /// <summary>
        /// Reuses the column recorded in ExtendedProperties if it still exists. Otherwise it picks
        /// a free name (the prefix, then prefix_1, prefix_2, and so on), adds a hidden string
        /// column and fills it once per row. Rows added or edited later are not re-indexed.
        /// </summary>
        private static string EnsureResultSearchIndexColumn(DataTable table)
        {
            if (table.ExtendedProperties[ResultSearchIndexColumnNameProperty] is string existingColumnName && table.Columns.Contains(existingColumnName))
            {
                return existingColumnName;
            }

            string columnName = ResultSearchIndexColumnNamePrefix;
            int suffix = 1;
            while (table.Columns.Contains(columnName))
            {
                columnName = $"{ResultSearchIndexColumnNamePrefix}_{suffix++}";
            }

            DataColumn searchIndexColumn = new(columnName, typeof(string))
            {
                ColumnMapping = MappingType.Hidden
            };
            table.Columns.Add(searchIndexColumn);

            // Any column whose name starts with the prefix, including the one just added, is left
            // out of the indexed values.
            DataColumn[] searchableColumns = table.Columns.Cast<DataColumn>().Where(column => !IsResultSearchIndexColumn(column.ColumnName)).ToArray();
            foreach (DataRow row in table.Rows)
            {
                row[searchIndexColumn] = BuildResultSearchIndex(row, searchableColumns);
            }

            // Read-only is set only after the fill, because writing to a read-only DataColumn
            // throws.
            searchIndexColumn.ReadOnly = true;
            table.ExtendedProperties[ResultSearchIndexColumnNameProperty] = columnName;
            return columnName;
        }

        internal static bool IsResultSearchIndexColumn(string? columnName)
        {
            return columnName?.StartsWith(ResultSearchIndexColumnNamePrefix, StringComparison.Ordinal) == true;
        }

        #endregion

        #region Result delete & clear helpers

        /// <summary>
        /// The checks run in order: a table is selected, the result came from that table, the table
        /// has primary-key columns, a row is given, and the result contains every key column by
        /// name. The first failure returns its message. On success, the key columns are returned
        /// for building conditions.
        /// </summary>
        private bool TryGetDeleteContext(DataRowView? sampleRow, out List<Column>? primaryKeyColumns, out string? errorMessage)
        {
            primaryKeyColumns = null!;
            errorMessage = null!;

            if (_selectedTable == null)
            {
                errorMessage = "This operation is only supported when a table is selected.";
                return false;
            }

            if (_resultSourceTable != _selectedTable)
            {
                errorMessage = "The result was not loaded for the selected table. Please run the query again.";
                return false;
            }

            // The key columns come from Columns, the column list loaded for the selected table,
            // not from the result's schema.
            primaryKeyColumns = Columns?.Where(c => c.IsPrimaryKey).ToList();
            if (primaryKeyColumns == null || primaryKeyColumns.Count == 0)
            {
                errorMessage = "The selected table has no primary key, so its rows cannot be deleted safely.";
                return false;
            }

            if (sampleRow == null)
            {
                errorMessage = "No result rows are available.";
                return false;
            }

            DataColumnCollection resultColumns = sampleRow.Row.Table.Columns;
            if (primaryKeyColumns.Any(pk => !resultColumns.Contains(pk.ColumnName)))
            {
                errorMessage = "The result does not contain all primary key columns. Please include the primary key columns in your query.";
                return false;
            }

            return true;
        }

        private string BuildDeleteRowsSql(IReadOnlyList<DataRowView> rows, IReadOnlyList<Column> primaryKeys)
        {
            // Each row becomes one parenthesized AND group, and the groups are joined by OR, so
            // one statement matches every selected row.
            IEnumerable<string> conditions = rows.Select(row => "(" + BuildRowDeleteCondition(row, primaryKeys) + ")");
            return $"DELETE FROM {BracketIdentifier(_selectedTable!.TableName)} WHERE {string.Join(" OR ", conditions)}";
        }

        private static string BuildRowDeleteCondition(DataRowView row, IReadOnlyList<Column> primaryKeys)
        {
            // A composite key such as (A, B) gives [A] = N'1' AND [B] = N'x'.
            IEnumerable<string> conditions = primaryKeys.Select(pk => BuildEqualityCondition(pk.ColumnName, row[pk.ColumnName]));
            return string.Join(" AND ", conditions);
        }

        private string BuildClearTableSql()
        {
            // No WHERE clause, so every row of the selected table is deleted.
            return $"DELETE FROM {BracketIdentifier(_selectedTable!.TableName)}";
        }

        private static string BuildPrimaryKeySummaries(IReadOnlyList<DataRowView> rows, IReadOnlyList<Column> primaryKeys)
        {
            // At most five rows are listed, one line each. For example, 7 rows give 5 lines plus
            // "... and 2 more row(s)." The trailing newline is trimmed so the caller controls the
            // spacing.
            const int maxRowsToList = 5;
            System.Text.StringBuilder sb = new();
            int rowsToList = Math.Min(rows.Count, maxRowsToList);
            for (int i = 0; i < rowsToList; i++)
            {
                IEnumerable<string> keyParts = primaryKeys.Select(pk =>
                {
                    object value = rows[i][pk.ColumnName];
                    return value == null || value == DBNull.Value
                        ? $"{pk.ColumnName}=NULL"
                        : $"{pk.ColumnName}={value}";
                });
                sb.AppendLine(string.Join(", ", keyParts));
            }

            if (rows.Count > maxRowsToList)
            {
                sb.AppendLine($"... and {rows.Count - maxRowsToList} more row(s).");
            }

            return sb.ToString().TrimEnd();
        }

        /// <summary>
        /// Executes a non-query statement and shows an error dialog when it fails.
        /// </summary>
        private bool ExecuteNonQuery(string sql, string loadingMessage, string errorTitle)
        {
            LoadingBar.Show(loadingMessage);
            try
            {
                // The returned table is discarded. The finally block hides the loading bar even if
                // creating the client or running the statement throws.
                BackendClient client = new(_locator.ServersGrid.SelectedConfiguration.ServerAdress, _locator.ServersGrid.SelectedConfiguration.IsLocalHost);
                OperationResult result = client.ExecuteQuery(_selectedSqlConnection, _databasesGridSelectedSqlDatabase, sql, out DataTable _);

                if (result.Successful)
                {
                    return true;
                }

                ExceptionDialog exceptionDialog = new(result.GetException(), SaveErrorReportType.NoErrorReportVisible, errorTitle);
                exceptionDialog.QuitEvent += dialog => dialog.Close();
                exceptionDialog.ShowDialog();
                return false;
            }
            finally
            {
                LoadingBar.Hide();
            }
        }

        /// <summary>
        /// Re-runs the executed query so the result grid reflects the current database state and drops any selection that no longer exists.
        /// </summary>
        private void RefreshAfterDataChange()
        {
            // When Query has text, it is run again and replaces ResultTable, so the local deletion
            // below is skipped.
            if (!string.IsNullOrWhiteSpace(Query))
            {
                ExecuteQueryCommand_Execute();
                return;
            }

            // No executed query (e.g. the browsed table was cleared without a preview loaded):
            // update the local grid directly.
            if (_selectedResultRows.Count == 0)
            {
                return;
            }

            // Mark every selected row as deleted. Because the row views come from the same
            // DataView as ResultTable.DefaultView, the grid reflects this immediately.
            foreach (DataRowView rowView in _selectedResultRows)
            {
                // Rows already marked deleted are skipped, so only live rows are deleted.
                if (rowView.Row.RowState != DataRowState.Deleted)
                {
                    rowView.Row.Delete();
                }
            }

            if (ResultTable != null)
            {
                // AcceptChanges commits the deletions, so the rows leave the table instead of
                // staying in the Deleted state.
                ResultTable.AcceptChanges();
            }

            // The selection is cleared through SetSelectedResultRows, which also disables the
            // delete command.
            SetSelectedResultRows(Array.Empty<DataRowView>());
        }

        private static string BracketIdentifier(string identifier)
        {
            // Null or empty names are returned unchanged. Any name starting with '[' is kept as
            // is, so "[dbo].[T]" stays while "dbo.T" becomes "[dbo.T]".
            if (string.IsNullOrEmpty(identifier))
            {
                return identifier;
            }

            return identifier.StartsWith('[') ? identifier : "[" + identifier + "]";
        }

        private static string BuildEqualityCondition(string columnName, object value)
        {
            string bracketedName = BracketIdentifier(columnName);
            // Null or DBNull gives IS NULL, because an equality test against NULL matches no row
            // in SQL.
            if (value == null || value == DBNull.Value)
            {
                return $"{bracketedName} IS NULL";
            }

            // Any other value is compared as an N'' Unicode string literal made from its ToString
            // output, with single quotes doubled. For example, 42 gives [Id] = N'42'.
            return $"{bracketedName} = N'{value.ToString()!.Replace("'", "''")}'";
        }

        #endregion

        /// <summary>
        /// Backing fields for the commands. Each is created on first access to its property and
        /// reused after that.
        /// </summary>
        private RelayCommand _executeQueryCommand = null!;

        private RelayCommand _clearQueryCommand = null!;

        private RelayCommand _loadLastQueryCommand = null!;

        private RelayCommand _openScriptTemplateManager = null!;

        private RelayCommand<string> _executeSelectedQuery = null!;
        private RelayCommand<object> _selectFromTable = null!;
        private RelayCommand<object> _selectColumnsFromTable = null!;
        private RelayCommand<object> _selectColumnsFromTableDirect = null!;
        private RelayCommand<object> _addWhereClause = null!;
        private RelayCommand<object> _copyResultCellValue = null!;
        private RelayCommand _loadTableContentSizes = null!;
        private RelayCommand _deleteSelectedResultRows = null!;
        private RelayCommand _clearTable = null!;
        /// <summary>
        /// Layout backing fields. LoadUiState fills them in the constructor, and the properties
        /// write them back to the store.
        /// </summary>
        private double _windowLeft;
        private double _windowTop;
        private WindowState _windowState;
        private GridLength _tablesPaneWidth;
        private GridLength _tablesRowHeight;
        private GridLength _queryRowHeight;
    }
}
