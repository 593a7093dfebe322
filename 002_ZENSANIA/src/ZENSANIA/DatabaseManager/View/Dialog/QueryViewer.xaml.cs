/*
 * Code-behind for the query window: it keeps an AvalonEdit SQL editor in sync with the view
 * model's Query in both directions, builds custom cells for the result grid, and passes grid
 * selection, the current cell and double-clicks on to the view model. The flags
 * _updatingFromEditor and _updatingFromViewModel stop the loop between the editor's TextChanged
 * and the view model's PropertyChanged for "Query". The view model is subscribed when DataContext
 * changes and unsubscribed when the window closes. Loaded loads highlighting, pushes the query
 * into the editor, sets OwnerWindow and then runs LoadedCommand. While closing, pane sizes are
 * written to the view model and UI state is saved, and failures in either step are swallowed.
 */
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ZENSANIA.DatabaseManager.Contracts.Model;
using ZENSANIA.DatabaseManager.ViewModel;
using HotkeyHelper;
using ICSharpCode.AvalonEdit.Highlighting;
using ICSharpCode.AvalonEdit.Highlighting.Xshd;
using Wpf.Ui.Controls;
using DataGrid = System.Windows.Controls.DataGrid;
using TextBox = Wpf.Ui.Controls.TextBox;

namespace ZENSANIA.DatabaseManager.View.Dialog
{
    public partial class QueryViewer : FluentWindow
    {
        /// <summary>
        /// These static converter instances are shared by every result column that
        /// ResultGrid_OnAutoGeneratingColumn builds.
        /// </summary>
        private static readonly ResultCellDisplayConverter DisplayConverter = new();
        private static readonly ResultCellTruncationConverter TruncationConverter = new();

        /// <summary>
        /// Holds the last QueryViewerViewModel seen in OnDataContextChanged. The ViewModel property
        /// falls back to it when DataContext is not a QueryViewerViewModel. It is never cleared.
        /// </summary>
        private ZENSANIA.DatabaseManager.ViewModel.Dialog.QueryViewerViewModel? _viewModel;
        /// <summary>
        /// Set while the editor's text is being written to ViewModel.Query, so the PropertyChanged
        /// that follows does not write the text back.
        /// </summary>
        private bool _updatingFromEditor;
        /// <summary>
        /// Set while UpdateEditorFromViewModel writes QueryEditor.Text, so QueryEditorOnTextChanged
        /// does not push that text back into the view model.
        /// </summary>
        private bool _updatingFromViewModel;

        public QueryViewer()
        {
            InitializeComponent();

            Loaded += OnLoaded;
            Closed += OnClosed;
            DataContextChanged += OnDataContextChanged;
            // Removed again in OnClosed, along with the view model's PropertyChanged subscription.
            QueryEditor.TextChanged += QueryEditorOnTextChanged;
        }

        private ZENSANIA.DatabaseManager.ViewModel.Dialog.QueryViewerViewModel? ViewModel => DataContext as ZENSANIA.DatabaseManager.ViewModel.Dialog.QueryViewerViewModel ?? _viewModel;

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Escape closes the window before the hotkey helper or the base class sees the key.
            if (e.Key == Key.Escape)
            {
                Close();
                return;
            }

            HotkeyHelper.HotkeyHelper.OnKeyDown(e, this);
            base.OnKeyDown(e);
        }

        private void ColumnsGrid_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ViewModel == null)
            {
                return;
            }

            // Replaces the view model's list with a new list of the Column items now selected. Any
            // item that is not a Column is dropped by OfType.
            ViewModel.SelectedColumns = ColumnsGrid.SelectedItems.OfType<Column>().ToList();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            if (ViewModel is { } vm)
            {
                // Sizes are taken from the rendered ActualWidth and ActualHeight and stored as
                // pixel GridLengths, so a star-sized layout is saved as fixed pixels. An exception
                // here is ignored so that closing goes on.
                try
                {
                    vm.TablesPaneWidth = new GridLength(TablesColumn.ActualWidth, GridUnitType.Pixel);
                    vm.TablesRowHeight = new GridLength(TablesRow.ActualHeight, GridUnitType.Pixel);
                    vm.QueryRowHeight = new GridLength(QueryRow.ActualHeight, GridUnitType.Pixel);
                }
                catch
                {
                }
            }

            try
            {
                // Saving runs even when there is no view model. A failure is ignored so the window
                // still closes.
                new ViewModelLocator().UiState.Save();
            }
            catch
            {
            }

            base.OnClosing(e);
        }

        private void OnClosed(object? sender, EventArgs e)
        {
            QueryEditor.TextChanged -= QueryEditorOnTextChanged;
            if (ViewModel != null)
            {
                ViewModel.PropertyChanged -= ViewModelOnPropertyChanged;
            }
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is ZENSANIA.DatabaseManager.ViewModel.Dialog.QueryViewerViewModel oldViewModel)
            {
                // Unhooks the previous model so its Query changes no longer reach the editor.
                oldViewModel.PropertyChanged -= ViewModelOnPropertyChanged;
            }

            if (e.NewValue is ZENSANIA.DatabaseManager.ViewModel.Dialog.QueryViewerViewModel viewModel)
            {
                // When the new value is not a QueryViewerViewModel, _viewModel keeps the previous
                // model and ViewModel still returns it.
                _viewModel = viewModel;
                viewModel.PropertyChanged += ViewModelOnPropertyChanged;
                UpdateEditorFromViewModel();
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Highlighting is loaded before the first text push. Each step is also safe to run
            // with no view model.
            LoadSqlSyntaxHighlighting();
            UpdateEditorFromViewModel();
            if (ViewModel == null)
            {
                return;
            }

            // OwnerWindow is set before LoadedCommand runs, so the command can already use this
            // window.
            ViewModel.OwnerWindow = this;
            ViewModel.LoadedCommand.Execute(null);
        }

        private void QueryEditorOnTextChanged(object? sender, EventArgs e)
        {
            if (_updatingFromViewModel)
            {
                return;
            }

            if (ViewModel == null)
            {
                return;
            }

            // Without this flag, setting Query would raise PropertyChanged, and
            // UpdateEditorFromViewModel would write the same text back into the editor while the
            // user is typing.
            _updatingFromEditor = true;
            ViewModel.Query = QueryEditor.Text;
            _updatingFromEditor = false;
        }

        private void QueryHistoryComboBox_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ViewModel == null)
            {
                return;
            }

            if (e.AddedItems.Count == 0)
            {
                return;
            }

            // Only the first added item is used, and only when it is a string. That SQL goes to
            // ExecuteSelectedQuery.
            if (e.AddedItems[0] is string sql)
            {
                ViewModel.ExecuteSelectedQuery.Execute(sql);
            }
        }

        /// <summary>
        /// Row selection is re-synced from several events: selection change, mouse up, context menu
        /// opening, current-cell change and right-click. This keeps the view model's rows current
        /// before any context-menu command runs.
        /// </summary>
        private void ResultGrid_OnSelectionChanged(object? sender, SelectionChangedEventArgs e)
        {
            SyncSelectedResultRowsFromGrid();
        }

        private void ResultGrid_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            SyncSelectedResultRowsFromGrid();
        }

        private void ResultGridContextMenu_OnOpened(object sender, RoutedEventArgs e)
        {
            SyncSelectedResultRowsFromGrid();
        }

        private void ResultGrid_OnCurrentCellChanged(object? sender, EventArgs e)
        {
            if (ViewModel == null)
            {
                return;
            }

            var currentCell = ResultGrid.CurrentCell;
            if (currentCell.Column == null)
            {
                return;
            }

            var columnName = currentCell.Column.Header?.ToString();
            ViewModel.SelectedResultColumnName = columnName;

            // The cell value is only updated when the current item is a DataRowView whose table
            // has that column. Otherwise the previous SelectedResultCellValue stays.
            if (currentCell.Item is DataRowView rowView && columnName is not null && rowView.Row.Table.Columns.Contains(columnName))
            {
                ViewModel.SelectedResultCellValue = rowView[columnName];
            }

            SyncSelectedResultRowsFromGrid();
        }

        private void ResultGrid_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (ViewModel == null)
            {
                return;
            }

            // Walks up the visual tree from the clicked element to the enclosing DataGridCell. A
            // click on a header or on empty space ends at null and is ignored.
            DependencyObject? origin = e.OriginalSource as DependencyObject;
            while (origin != null && origin is not DataGridCell)
            {
                origin = VisualTreeHelper.GetParent(origin);
            }

            if (origin is not DataGridCell cell)
            {
                return;
            }

            if (cell.DataContext is not DataRowView rowView)
            {
                return;
            }

            var columnName = cell.Column.Header?.ToString();
            if (string.IsNullOrEmpty(columnName))
            {
                return;
            }

            ViewModel.EditResultCell(rowView, columnName);
        }

        private void ResultGrid_OnAutoGeneratingColumn(object? sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            // The property name is the DataTable column name. It is used for the bindings, the
            // button Tag and SortMemberPath.
            var propertyName = e.PropertyName;

            // Skip the hidden search-index column
            if (ZENSANIA.DatabaseManager.ViewModel.Dialog.QueryViewerViewModel.IsResultSearchIndexColumn(propertyName))
            {
                // Cancelling the event keeps this column out of the grid altogether.
                e.Cancel = true;
                return;
            }

            // Grid: text column stretches to fill, ellipsis button fixed at right
            var panelFactory = new System.Windows.FrameworkElementFactory(typeof(System.Windows.Controls.Grid));

            // The star column gives the text all remaining width, and the Auto column sizes itself
            // to the button.
            var columnDef1 = new System.Windows.FrameworkElementFactory(typeof(System.Windows.Controls.ColumnDefinition));
            columnDef1.SetValue(System.Windows.Controls.ColumnDefinition.WidthProperty, new GridLength(1, GridUnitType.Star));
            panelFactory.AppendChild(columnDef1);

            var columnDef2 = new System.Windows.FrameworkElementFactory(typeof(System.Windows.Controls.ColumnDefinition));
            columnDef2.SetValue(System.Windows.Controls.ColumnDefinition.WidthProperty, GridLength.Auto);
            panelFactory.AppendChild(columnDef2);

            // TextBlock — fills remaining width, shows truncated display text
            var textBlockFactory = new System.Windows.FrameworkElementFactory(typeof(System.Windows.Controls.TextBlock));
            // The indexer path "[name]" reads that column from the row's DataRowView, and
            // DisplayConverter shortens the value to its first line and at most 256 characters.
            textBlockFactory.SetBinding(
                System.Windows.Controls.TextBlock.TextProperty,
                new System.Windows.Data.Binding($"[{propertyName}]")
                {
                    Converter = DisplayConverter
                });
            textBlockFactory.SetValue(System.Windows.Controls.TextBlock.TextTrimmingProperty, TextTrimming.CharacterEllipsis);
            textBlockFactory.SetValue(System.Windows.FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
            textBlockFactory.SetValue(System.Windows.Controls.Grid.ColumnProperty, 0);
            panelFactory.AppendChild(textBlockFactory);

            // Button — fixed at right edge, only visible when value is truncated
            var buttonFactory = new System.Windows.FrameworkElementFactory(typeof(System.Windows.Controls.Button));
            buttonFactory.SetValue(System.Windows.Controls.ContentControl.ContentProperty, "…");
            // The button's DataContext is the row, so the column name travels in Tag for
            // ShowFullValue_OnClick to read back.
            buttonFactory.SetValue(FrameworkElement.TagProperty, propertyName);
            buttonFactory.SetValue(System.Windows.FrameworkElement.MarginProperty, new Thickness(4, 0, 0, 0));
            buttonFactory.SetValue(
                System.Windows.Controls.Control.PaddingProperty,
                new Thickness(6, 0, 6, 0));
            buttonFactory.SetValue(FrameworkElement.ToolTipProperty, "Show full value");
            buttonFactory.SetValue(System.Windows.Controls.Grid.ColumnProperty, 1);
            // TruncationConverter makes the button visible by the same rule that makes
            // DisplayConverter append " …": the value has a line break or is longer than 256
            // characters.
            buttonFactory.SetBinding(
                System.Windows.UIElement.VisibilityProperty,
                new System.Windows.Data.Binding($"[{propertyName}]")
                {
                    Converter = TruncationConverter
                });
            buttonFactory.AddHandler(System.Windows.Controls.Primitives.ButtonBase.ClickEvent, new RoutedEventHandler(ShowFullValue_OnClick));
            panelFactory.AppendChild(buttonFactory);

            e.Column = new DataGridTemplateColumn
            {
                Header = e.Column.Header,
                SortMemberPath = propertyName,
                CellTemplate = new DataTemplate { VisualTree = panelFactory }
            };
        }

        private void ShowFullValue_OnClick(object sender, RoutedEventArgs e)
        {
            // Marked handled so the click stops routing upward to the grid's own mouse handlers.
            e.Handled = true;

            if (sender is not FrameworkElement element)
            {
                return;
            }

            if (element.DataContext is not DataRowView rowView)
            {
                return;
            }

            if (element.Tag is not string columnName)
            {
                return;
            }

            if (!rowView.Row.Table.Columns.Contains(columnName))
            {
                return;
            }

            var value = rowView[columnName];
            // DBNull is shown as an empty string. Any other value goes to the modal viewer as its
            // full, untruncated ToString text.
            string? text = value == DBNull.Value ? string.Empty : value?.ToString();

            var dialog = new ValueViewerDialog(columnName, text, null) { Owner = this };
            dialog.ShowDialog();
        }

        private void ResultGrid_OnPreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            DependencyObject? origin = e.OriginalSource as DependencyObject;
            while (origin != null && origin is not DataGridCell)
            {
                origin = VisualTreeHelper.GetParent(origin);
            }

            if (origin is not DataGridCell cell)
            {
                return;
            }

            // A right-click moves focus and the current cell to the cell under the pointer before
            // the context menu opens. Context-menu actions then target that row, not the earlier
            // selection.
            cell.Focus();
            ResultGrid.CurrentCell = new DataGridCellInfo(cell.DataContext, cell.Column);
            SyncSelectedResultRowsFromGrid();
        }

        private void SyncSelectedResultRowsFromGrid()
        {
            if (ViewModel == null)
            {
                return;
            }

            // The HashSet keeps each row once, even when it appears as several selected cells and
            // also as a selected item.
            var selected = new HashSet<DataRowView>();

            // 1) Cells (most precise)
            foreach (var cellInfo in ResultGrid.SelectedCells)
            {
                if (cellInfo.Item is DataRowView rowView)
                {
                    selected.Add(rowView);
                }
            }

            // 2) SelectedItems (covers FullRow selection mode)
            foreach (var item in ResultGrid.SelectedItems)
            {
                if (item is DataRowView rowView)
                {
                    selected.Add(rowView);
                }
            }

            // 3) Keyboard selection: Current cell fallback
            if (selected.Count == 0 && ResultGrid.CurrentCell.Item is DataRowView currentRowView)
            {
                selected.Add(currentRowView);
            }

            ViewModel.SetSelectedResultRows(selected.ToList());
        }
        private void TablesGrid_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (ViewModel?.SelectedTable == null)
            {
                return;
            }

            // Nothing happens until a table is selected. Then SelectFromTable receives 1000 as its
            // command parameter.
            ViewModel.SelectFromTable.Execute(1000);
        }

        private void ViewModelOnPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // Property names are compared as literal strings, so a change to the view model's
            // property names would silently stop these updates.
            if (e.PropertyName== "Query")
            {
                UpdateEditorFromViewModel();
            }

            if (e.PropertyName == "TableSizesVisible")
            {
                UpdateTableSizeColumns();
            }
        }

        private void LoadSqlSyntaxHighlighting()
        {
            try
            {
                // The resource is read from the executing assembly by its manifest name. If it is
                // missing, the editor keeps no highlighting, and any read or parse error is
                // swallowed.
                using var stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("ZENSANIA.DatabaseManager.Resources.SQL.xshd");
                {
                    if (stream != null)
                    {
                        using var reader = new System.Xml.XmlTextReader(stream);
                        var definition = HighlightingLoader.LoadXshd(reader);
                        QueryEditor.SyntaxHighlighting =
                            HighlightingLoader.Load(definition, HighlightingManager.Instance);
                    }
                }
            }
            catch
            {
            }
        }

        private void UpdateEditorFromViewModel()
        {
            if (_updatingFromEditor)
            {
                return;
            }

            if (ViewModel == null)
            {
                return;
            }

            _updatingFromViewModel = true;
            // A null Query shows as an empty editor.
            QueryEditor.Text = ViewModel.Query ?? string.Empty;
            _updatingFromViewModel = false;
        }

        private void UpdateTableSizeColumns()
        {
            if (ViewModel == null)
            {
                return;
            }

            // The record-count and size columns always switch together, and Collapsed frees their
            // width.
            var visibility = ViewModel.TableSizesVisible ? Visibility.Visible : Visibility.Collapsed;
            TableRecordsColumn.Visibility = visibility;
            TableSizeColumn.Visibility = visibility;
        }

    }
}
