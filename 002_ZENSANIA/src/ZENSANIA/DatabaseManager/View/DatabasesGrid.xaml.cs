/*
 * Code-behind for a grid of SQL databases. It turns dropped backup or archive files into restore
 * requests, filters rows by the view model's search text, starts drags of the selected databases,
 * and maps Delete, F2 and F5 to ribbon commands. Drag enter only sets the allowed effect, and drop
 * repeats the payload checks before acting. A left press records the point that mouse move
 * measures against before a drag starts.
 */
using ZENSANIA.DatabaseManager.Contracts.Model;
using ZENSANIA.DatabaseManager.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using ZENSANIA.DatabaseManager.Helper;
using ZENSANIA.DatabaseManager.ViewModel;

namespace ZENSANIA.DatabaseManager.View;

/// <summary>
/// Interaction logic for DatabasesGrid.xaml
/// </summary>
public partial class DatabasesGrid
{
    /// <summary>
    /// Ribbon and file-tree view models are reached through this locator rather than DataContext,
    /// so drops and keys act on its MainRibbonPage and FilesTree.
    /// </summary>
    private readonly ViewModelLocator _viewModelLocator = new();

    /// <summary>
    /// Written on each left press and read by mouse move to measure drag distance.
    /// </summary>
    private Point _dragStartPoint;

    public DatabasesGrid()
    {
        InitializeComponent();
    }

    private void DatabasesGrid_OnDragEnter(object sender, DragEventArgs e)
    {
        e.Handled = true;

        // Internal file drag — allow if any database backup
        if (e.Data.GetDataPresent("ZENSANIA.ManagedFiles"))
        {
            // The format can be present while the payload is not a ManagedFile sequence; then no
            // effect is allowed.
            if (e.Data.GetData("ZENSANIA.ManagedFiles") is IEnumerable<ManagedFile> files)
            {
                e.Effects = files.Any(x =>
                        x.Type == ManagedFileType.MsSqlServerDatabaseBackup)
                    ? DragDropEffects.Copy
                    : DragDropEffects.None;
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }

            return;
        }

        // External OS file drag — only allow archive file types
        string? path = (e.Data.GetData(DataFormats.FileDrop, false) as string[])?.FirstOrDefault();
        // A UNC path that resolves locally is swapped for its local form; otherwise the original
        // stays, null included.
        path = UncHelper.TryGetLocalFromUncDirectory(path, out string resolved) ? resolved : path;
        // Only the first dropped path counts. Path.GetExtension returns the extension with its
        // leading dot, and it must appear in a new ManagedFile's ArchiveFileExtensions.
        e.Effects = !string.IsNullOrWhiteSpace(path) &&
                    new ManagedFile().ArchiveFileExtensions.Contains(System.IO.Path.GetExtension(path))
            ? DragDropEffects.Scroll | DragDropEffects.Move | DragDropEffects.Copy
            : DragDropEffects.None;
    }

    /// <summary>
    /// Internal drags carrying "ZENSANIA.ManagedFiles" are handled first and always return, so an
    /// internal payload is never treated as an OS file drop.
    /// </summary>
    private void DatabasesGrid_OnDrop(object sender, DragEventArgs e)
    {
        e.Handled = true;

        if (e.Data.GetDataPresent("ZENSANIA.ManagedFiles"))
        {
            // Non-backup files in a mixed drop are dropped here. The survivors replace the tree
            // selection before RestoreDatabase runs with a null parameter.
            var dropped = (e.Data.GetData("ZENSANIA.ManagedFiles") as IEnumerable<ManagedFile>)
                ?.Where(x => x.Type is ManagedFileType.MsSqlServerDatabaseBackup)
                .ToList();
            if (dropped is { Count: > 0 })
            {
                _viewModelLocator.FilesTree.SelectedManagedFiles = new ObservableCollection<ManagedFile>(dropped);
                _viewModelLocator.MainRibbonPage.RestoreDatabase.Execute(null);
            }

            return;
        }

        string? path = (e.Data.GetData(DataFormats.FileDrop, false) as string[])?.FirstOrDefault();
        path = UncHelper.TryGetLocalFromUncDirectory(path, out string resolved) ? resolved : path;

        // Drop does not repeat the extension check. Any non-blank first path is passed on, and a
        // blank one shows a message.
        if (!string.IsNullOrWhiteSpace(path))
            _viewModelLocator.MainRibbonPage.RestoreDatabaseWithPath(path);
        else
            DXMessageBox.Show("Could not process file");
    }

    private void DatabasesViewSource_OnFilter(object sender, FilterEventArgs e)
    {
        var viewModel = DataContext as DatabasesGridViewModel;
        // With no view model or a blank search, every row is shown.
        if (viewModel is null || string.IsNullOrWhiteSpace(viewModel.SearchText))
        {
            e.Accepted = true;
            return;
        }

        var query = viewModel.SearchText.Trim();
        // Trimmed, case-insensitive substring match: a search of " sales " keeps "SalesArchive".
        // Non-SqlDatabase items and null names are hidden.
        e.Accepted = e.Item is SqlDatabase db &&
                     db.Name?.Contains(query, StringComparison.OrdinalIgnoreCase) is true;
    }

    private void SearchBox_OnTextChanged(object sender, TextChangedEventArgs e)
    {
        // The filter only reruns on Refresh, so each text change refreshes the resource view.
        if (Resources["DatabasesViewSource"] is CollectionViewSource viewSource) viewSource.View?.Refresh();
    }

    private void DatabasesGrid_OnLoaded(object sender, RoutedEventArgs e)
    {
        (DataContext as DatabasesGridViewModel)?.Loaded.Execute(null);
    }

    private void DatabasesGrid_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        (DataContext as DatabasesGridViewModel)?.OpenWithQueryViewer.Execute(null);
    }

    private void DatabasesGrid_OnMouseMove(object sender, MouseEventArgs e)
    {
        if (e.LeftButton != MouseButtonState.Pressed) return;

        // With a 4-pixel minimum, moving 2 pixels on both axes returns early, and moving 5 on
        // either axis starts a drag.
        var diff = _dragStartPoint - e.GetPosition(null);
        if (Math.Abs(diff.X) < SystemParameters.MinimumHorizontalDragDistance &&
            Math.Abs(diff.Y) < SystemParameters.MinimumVerticalDragDistance)
            return;

        var selected = DatabasesGridControl.SelectedItems.OfType<SqlDatabase>().ToList();
        if (selected is { Count: > 0 })
        {
            // Uses the "ZENSANIA.SqlDatabases" format, not the ManagedFiles format this grid
            // accepts.
            var dragData = new DataObject("ZENSANIA.SqlDatabases", selected);
            DragDrop.DoDragDrop(DatabasesGridControl, dragData, DragDropEffects.Copy);
        }
    }

    private void DatabasesGrid_OnPreviewKeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Delete)
        {
            // Delete runs only when CanExecute allows, but the key is always marked handled. F2
            // and F5 are left unhandled and return focus to the grid.
            if (_viewModelLocator.MainRibbonPage.DeleteDatabase is { } command && command.CanExecute(null))
                command.Execute(null);

            e.Handled = true;
        }

        if (e.Key == Key.F2)
        {
            _viewModelLocator.MainRibbonPage.ModifyDatabase.Execute(null);
            DatabasesGridControl.Focus();
        }

        if (e.Key == Key.F5)
        {
            _viewModelLocator.MainRibbonPage.RefreshDatabases.Execute(null);
            DatabasesGridControl.Focus();
        }
    }

    private void DatabasesGrid_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        _dragStartPoint = e.GetPosition(null);
    }

    private void DatabasesGrid_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (DataContext is not DatabasesGridViewModel viewModel)
            return;

        // Rebuilt from the grid's selected SqlDatabase items before the command runs, so the
        // command sees the new selection.
        viewModel.SelectedSqlDatabases =
            new ObservableCollection<SqlDatabase>(DatabasesGridControl.SelectedItems.OfType<SqlDatabase>());

        viewModel.SqlDatabasesSelectionChanged.Execute(null);
    }
}
