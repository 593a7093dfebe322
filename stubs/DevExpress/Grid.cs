// Stand-in for DevExpress.Xpf.Grid (DevExpress is not served on NuGet): the grid derives from the WPF DataGrid,
// its columns from DataGridTemplateColumn; grouping and custom sorting go through the grid's collection view.
// Only the members that 005 and 002 call.
using System.Collections;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DevExpress.Data;
using DevExpress.XtraGrid;

namespace DevExpress.Data
{
    /// <summary>
    ///     Sort direction of a column.
    /// </summary>
    public enum ColumnSortOrder
    {
        None,
        Ascending,
        Descending
    }
}

namespace DevExpress.XtraGrid
{
    /// <summary>
    ///     How a column sorts: by value, or through the grid's CustomColumnSort event.
    /// </summary>
    public enum ColumnSortMode
    {
        Default,
        Value,
        Custom
    }
}

namespace DevExpress.Xpf.Grid
{
    /// <summary>
    ///     Whether the grid makes columns from the data.
    /// </summary>
    public enum AutoGenerateColumnsMode
    {
        None,
        AddNew,
        KeepOld
    }

    /// <summary>
    ///     Two rows to compare for sorting or grouping; set <see cref="Result"/> and <see cref="Handled"/>.
    /// </summary>
    public class CustomColumnSortEventArgs : EventArgs
    {
        /// <summary>
        ///     The sorted column.
        /// </summary>
        public GridColumn Column { get; internal set; }

        /// <summary>
        ///     The first row's cell value.
        /// </summary>
        public object Value1 { get; internal set; }

        /// <summary>
        ///     The second row's cell value.
        /// </summary>
        public object Value2 { get; internal set; }

        /// <summary>
        ///     The first row's index in the data source.
        /// </summary>
        public int ListSourceRowIndex1 { get; internal set; }

        /// <summary>
        ///     The second row's index in the data source.
        /// </summary>
        public int ListSourceRowIndex2 { get; internal set; }

        /// <summary>
        ///     The column's sort order.
        /// </summary>
        public ColumnSortOrder SortOrder { get; internal set; }

        /// <summary>
        ///     Negative, zero or positive like <see cref="IComparer.Compare"/>.
        /// </summary>
        public int Result { get; set; }

        /// <summary>
        ///     True when <see cref="Result"/> is to be used.
        /// </summary>
        public bool Handled { get; set; }
    }

    /// <summary>
    ///     Handler of <see cref="GridControl.CustomColumnSort"/> and <see cref="GridControl.CustomColumnGroup"/>.
    /// </summary>
    public delegate void CustomColumnSortEventHandler(object sender, CustomColumnSortEventArgs e);

    /// <summary>
    ///     A grid column bound to a field of the row.
    /// </summary>
    public class GridColumn : DataGridTemplateColumn
    {
        private string _fieldName;

        /// <summary>
        ///     The row property shown in the column.
        /// </summary>
        public string FieldName
        {
            get => _fieldName;
            set
            {
                _fieldName = value;
                SortMemberPath = value;
                Header ??= value;
            }
        }

        /// <summary>
        ///     Position among the grouped columns; -1 when not grouped.
        /// </summary>
        public int GroupIndex { get; set; } = -1;

        /// <summary>
        ///     How the column sorts.
        /// </summary>
        public ColumnSortMode SortMode { get; set; }

        /// <summary>
        ///     The column's sort order.
        /// </summary>
        public ColumnSortOrder SortOrder { get; set; }

        /// <inheritdoc />
        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            if (CellTemplate != null)
            {
                // Cell templates get the cell value and row like the DevExpress grid hands them.
                return new ContentPresenter
                {
                    Content = new EditGridCellData(dataItem?.GetType().GetProperty(FieldName ?? string.Empty)?.GetValue(dataItem), dataItem),
                    ContentTemplate = CellTemplate
                };
            }

            var text = new TextBlock();
            text.SetBinding(TextBlock.TextProperty, new Binding(FieldName) { Mode = BindingMode.OneWay });
            return text;
        }
    }

    /// <summary>
    ///     The row of a cell.
    /// </summary>
    public class RowData
    {
        /// <summary>
        ///     The row object.
        /// </summary>
        public object Row { get; internal set; }
    }

    /// <summary>
    ///     Data context of a cell template: the cell value and its row.
    /// </summary>
    public class EditGridCellData
    {
        internal EditGridCellData(object value, object row)
        {
            Value = value;
            RowData = new RowData { Row = row };
        }

        /// <summary>
        ///     The cell value.
        /// </summary>
        public object Value { get; }

        /// <summary>
        ///     The row of the cell.
        /// </summary>
        public RowData RowData { get; }
    }

    /// <summary>
    ///     Base of the grid views.
    /// </summary>
    public abstract class DataViewBase
    {
        /// <summary>
        ///     The grid the view belongs to.
        /// </summary>
        public GridControl DataControl { get; internal set; }

        internal virtual void Apply()
        {
        }
    }

    /// <summary>
    ///     The table view of a grid.
    /// </summary>
    public class TableView : DataViewBase
    {
        private bool _allowEditing = true;
        private bool _allowColumnMoving = true;

        /// <summary>
        ///     Whether cells can be edited.
        /// </summary>
        public bool AllowEditing
        {
            get => _allowEditing;
            set
            {
                _allowEditing = value;
                Apply();
            }
        }

        /// <summary>
        ///     Whether columns can be moved.
        /// </summary>
        public bool AllowColumnMoving
        {
            get => _allowColumnMoving;
            set
            {
                _allowColumnMoving = value;
                Apply();
            }
        }

        /// <summary>
        ///     Whether the columns fill the width.
        /// </summary>
        public bool AutoWidth { get; set; }

        /// <summary>
        ///     Whether the group panel is shown (the stand-in has none).
        /// </summary>
        public bool ShowGroupPanel { get; set; } = true;

        /// <summary>
        ///     Whether the user can group (the stand-in groups only by <see cref="GridColumn.GroupIndex"/>).
        /// </summary>
        public bool AllowGrouping { get; set; } = true;

        internal override void Apply()
        {
            if (DataControl == null)
            {
                return;
            }

            DataControl.IsReadOnly = !AllowEditing;
            DataControl.CanUserReorderColumns = AllowColumnMoving;
            if (AutoWidth)
            {
                DataControl.ColumnWidth = new DataGridLength(1, DataGridLengthUnitType.Star);
            }
        }
    }

    /// <summary>
    ///     Data grid: a WPF DataGrid with DevExpress grouping, custom sorting and row handles (the index of a row
    ///     in the data source; group rows have negative handles).
    /// </summary>
    public class GridControl : DataGrid
    {
        private DataViewBase _view;

        /// <summary>
        ///     A grid with a table view.
        /// </summary>
        public GridControl()
        {
            base.AutoGenerateColumns = false;
            View = new TableView();
        }

        /// <summary>
        ///     The data: any list (or list source such as a DataTable).
        /// </summary>
        public static readonly new DependencyProperty ItemsSourceProperty = DependencyProperty.Register(nameof(ItemsSource),
            typeof(object), typeof(GridControl),
            new FrameworkPropertyMetadata(null, (d, e) => ((DataGrid)d).ItemsSource =
                e.NewValue as IEnumerable ?? (e.NewValue as IListSource)?.GetList()));

        /// <summary>
        ///     The data: any list (or list source such as a DataTable).
        /// </summary>
        public new object ItemsSource
        {
            get => GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        /// <summary>
        ///     Whether columns are made from the data.
        /// </summary>
        public new AutoGenerateColumnsMode AutoGenerateColumns
        {
            get => base.AutoGenerateColumns ? AutoGenerateColumnsMode.AddNew : AutoGenerateColumnsMode.None;
            set => base.AutoGenerateColumns = value != AutoGenerateColumnsMode.None;
        }

        /// <summary>
        ///     Whether generated columns get editors that fit their data (kept for the callers).
        /// </summary>
        public bool EnableSmartColumnsGeneration { get; set; }

        /// <summary>
        ///     The view.
        /// </summary>
        public DataViewBase View
        {
            get => _view;
            set
            {
                _view = value;
                if (_view != null)
                {
                    _view.DataControl = this;
                    _view.Apply();
                }

                ApplyGroupingAndSorting();
            }
        }

        /// <summary>
        ///     Compares two rows of a column whose <see cref="GridColumn.SortMode"/> is custom.
        /// </summary>
        public event CustomColumnSortEventHandler CustomColumnSort;

        /// <summary>
        ///     Compares two rows of a grouped column whose <see cref="GridColumn.SortMode"/> is custom.
        /// </summary>
        public event CustomColumnSortEventHandler CustomColumnGroup;

        /// <summary>
        ///     The handle of the row shown at a position: with grouping, the group rows come first.
        /// </summary>
        public int GetRowHandleByVisibleIndex(int visibleIndex)
        {
            var view = CollectionViewSource.GetDefaultView(base.ItemsSource);
            if (view?.Groups is { Count: > 0 } groups)
            {
                return visibleIndex < groups.Count ? -(visibleIndex + 1) : visibleIndex - groups.Count;
            }

            return visibleIndex;
        }

        /// <summary>
        ///     Expand a group row (the stand-in shows every group expanded).
        /// </summary>
        public void ExpandGroupRow(int rowHandle)
        {
        }

        /// <summary>
        ///     The row at an index of the data source.
        /// </summary>
        public object GetRowByListIndex(int listSourceRowIndex)
        {
            var list = base.ItemsSource?.Cast<object>().ToList();
            return list != null && listSourceRowIndex >= 0 && listSourceRowIndex < list.Count ? list[listSourceRowIndex] : null;
        }

        /// <inheritdoc />
        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);
            ApplyGroupingAndSorting();
        }

        /// <inheritdoc />
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            ApplyGroupingAndSorting();
        }

        private void ApplyGroupingAndSorting()
        {
            if (base.ItemsSource == null || CollectionViewSource.GetDefaultView(base.ItemsSource) is not ListCollectionView view)
            {
                return;
            }

            var columns = Columns.OfType<GridColumn>().ToList();
            view.GroupDescriptions.Clear();
            foreach (var column in columns.Where(x => x.GroupIndex >= 0).OrderBy(x => x.GroupIndex))
            {
                view.GroupDescriptions.Add(new PropertyGroupDescription(column.FieldName));
            }

            var sortColumns = columns.Where(x => x.GroupIndex >= 0 || x.SortOrder != ColumnSortOrder.None)
                .OrderBy(x => x.GroupIndex < 0 ? int.MaxValue : x.GroupIndex).ToList();
            if (sortColumns.Any())
            {
                var rows = base.ItemsSource.Cast<object>().ToList();
                view.CustomSort = new RowComparer(this, sortColumns, rows);
            }
        }

        /// <summary>
        ///     Compare two rows over the sorted columns, asking the custom sort/group events where set.
        /// </summary>
        private sealed class RowComparer : IComparer
        {
            private readonly GridControl _grid;
            private readonly List<GridColumn> _columns;
            private readonly List<object> _rows;

            public RowComparer(GridControl grid, List<GridColumn> columns, List<object> rows)
            {
                _grid = grid;
                _columns = columns;
                _rows = rows;
            }

            public int Compare(object x, object y)
            {
                foreach (var column in _columns)
                {
                    var property = x?.GetType().GetProperty(column.FieldName);
                    var args = new CustomColumnSortEventArgs
                    {
                        Column = column,
                        Value1 = property?.GetValue(x),
                        Value2 = property?.GetValue(y),
                        ListSourceRowIndex1 = _rows.IndexOf(x),
                        ListSourceRowIndex2 = _rows.IndexOf(y),
                        SortOrder = column.SortOrder
                    };

                    int result;
                    var grouped = column.GroupIndex >= 0 && _grid.CustomColumnGroup != null;
                    if (column.SortMode == ColumnSortMode.Custom)
                    {
                        (grouped ? _grid.CustomColumnGroup : _grid.CustomColumnSort)?.Invoke(_grid, args);
                    }

                    if (args.Handled)
                    {
                        // A group handler gives the result in the column's order already.
                        result = grouped || column.SortOrder != ColumnSortOrder.Descending ? args.Result : -args.Result;
                    }
                    else
                    {
                        result = Comparer.Default.Compare(args.Value1, args.Value2);
                        if (column.SortOrder == ColumnSortOrder.Descending)
                        {
                            result = -result;
                        }
                    }

                    if (result != 0)
                    {
                        return result;
                    }
                }

                return 0;
            }
        }
    }
}
