/*
 * Shows a list of tasks in a grid and shows the log of the selected task in a text box. The grid
 * and log box are found by automation id once the window has loaded, and the selection handler
 * reads the log box reference stored then.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using ZENSANIA.DatabaseManager.Contracts.Interface;
using ZENSANIA.DatabaseManager.Controls;
using Wpf.Ui.Controls;
using DataGrid = Wpf.Ui.Controls.DataGrid;
using TextBox = Wpf.Ui.Controls.TextBox;

namespace ZENSANIA.DatabaseManager.View.Dialog
{
    public partial class DisplayTasksDialog : FluentWindow
    {
        private readonly List<ITask> _tasks;
        private TextBox _logWindow;

        public DisplayTasksDialog(List<ITask> tasks, string title)
        {
            _tasks = tasks;
            Title = "View " + title + "tasks";
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            InitializeComponent();

            // Controls are looked up on Loaded rather than in the constructor, after
            // InitializeComponent has built the content.
            Loaded += DisplayTasksDialog_Loaded;
        }

        private void DisplayTasksDialog_Loaded(object sender, RoutedEventArgs e)
        {
            var tasksGrid = DialogControlHelper.FindByAutomationId<DataGrid>(this, "Tasks");
            _logWindow = DialogControlHelper.FindByAutomationId<TextBox>(this, "LogWindow");

            if (tasksGrid != null)
            {
                // The grid gets the same list instance. A plain List sends no change
                // notifications, so items added later are not shown. When the grid is not found,
                // nothing is bound.
                tasksGrid.ItemsSource = _tasks;
            }
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Tasks_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the selection, or a log box that was not found, leaves the current log text
            // unchanged.
            if (sender is DataGrid grid
             && grid.SelectedItem is ITask task
             && _logWindow != null)
            {
                _logWindow.Text = task.TaskLog;
            }
        }
    }
}
