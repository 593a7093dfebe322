/*
 * Wraps a DevExpress GridControl as a read-only dialog form element that shows whatever data
 * object it is given. Callers set GridData, and optionally Font and ElementHeight, before reading
 * FrameworkElement. That getter copies these settings onto the single grid built in the
 * constructor and returns it, so later property changes reach the grid only on the next read. When
 * the grid's view is a TableView, grouping, editing and column moving are switched off. The
 * element keeps no state: GetState returns an empty dictionary and SetState ignores its input.
 */
using DevExpress.Xpf.Grid;
using ZENSANIA.DevExpressGenericDialogs.Interface;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace ZENSANIA.DevExpressGenericDialogs.Model
{
    public class DataGridFormElement : IDialogFormElement
    {
        private FrameworkElement _frameworkElement;

        public DataGridFormElement()
        {
            // One grid is created per element and reused by every read of FrameworkElement, so
            // repeated reads reconfigure the same control instead of building new ones.
            DataGrid = new GridControl();
        }

        /// <summary>
        ///     Element description.
        /// </summary>
        public string ElementDescription { get; set; }

        /// <summary>
        ///     Element height.
        /// </summary>
        public int? ElementHeight { get; set; }

        /// <summary>
        ///     Element hint.
        /// </summary>
        public string ElementHint { get; set; }

        /// <summary>
        ///     Element id.
        /// </summary>
        public Guid ElementId { get; private set; }

        /// <summary>
        ///     Element name.
        /// </summary>
        public string ElementName { get; set; }

        /// <summary>
        ///     Element Width
        /// </summary>
        public int? ElementWidth { get; set; }

        /// <summary>
        ///     Form element breaks the flow.
        /// </summary>
        public bool IsFlowBreak { get; set; }

        /// <summary>
        ///     Set focus to DataGrid.
        /// </summary>
        public void Focus()
        {
            DataGrid?.Focus();
        }

        /// <summary>
        ///     Font to display in the DataGrid.
        /// </summary>
        public GenericDialogFont Font { get; set; }

        /// <summary>
        ///     Data for the Grid
        /// </summary>
        public object GridData { get; set; }

        public FrameworkElement FrameworkElement
        {
            get
            {
                // The data is bound again on each read, so replacing GridData and then reading
                // FrameworkElement again rebinds the grid.
                DataGrid.ItemsSource = GridData;


                // Each font part is applied only when it is set, so unset parts keep the grid's
                // current value, and a null Font leaves all of them untouched.
                if (Font != null)
                {
                    if (Font.FontFamily != null)
                    {
                        DataGrid.FontFamily = Font.FontFamily;
                    }

                    if (Font.FontSize != null)
                    {
                        DataGrid.FontSize = (double)Font.FontSize;
                    }

                    if (Font.FontStretch != null)
                    {
                        DataGrid.FontStretch = (FontStretch)Font.FontStretch;
                    }

                    if (Font.FontStyle != null)
                    {
                        DataGrid.FontStyle = (FontStyle)Font.FontStyle;
                    }

                    if (Font.FontWeight != null)
                    {
                        DataGrid.FontWeight = (FontWeight)Font.FontWeight;
                    }
                }

                // Only the height is fixed here; ElementWidth is never applied to the grid, and a
                // null height leaves sizing to the surrounding layout.
                if (ElementHeight != null)
                {
                    DataGrid.Height = (double)ElementHeight;
                }

                // The type check skips these restrictions for any view that is not a TableView.
                if (DataGrid.View is TableView tableView)
                {
                    tableView.AllowGrouping = false;
                    tableView.ShowGroupPanel = false;
                    tableView.AllowEditing = false;
                    tableView.AllowColumnMoving = false;
                }

                _frameworkElement = DataGrid;

                return _frameworkElement;
            }
        }

        /// <summary>
        ///     DataGrid for the DataGridFormElement.
        /// </summary>
        public GridControl DataGrid { get; set; }

        /// <summary>
        ///     Save state of the element in a dictionary.
        /// </summary>
        public Dictionary<string, object> GetState()
        {
            // A fresh empty dictionary is returned on each call, so saved state for this element
            // holds no keys.
            return new Dictionary<string, object>();
        }

        public void SetState(Dictionary<string, object> state)
        {
            return;
        }
    }
}
