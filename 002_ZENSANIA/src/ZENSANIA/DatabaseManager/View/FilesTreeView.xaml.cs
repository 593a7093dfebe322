using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ZENSANIA.DatabaseManager.Contracts.Model;
using ZENSANIA.DatabaseManager.Model;
using ZENSANIA.DatabaseManager.ViewModel;

namespace ZENSANIA.DatabaseManager.View
{
    /// <summary>
    /// Tree of the backup folders; hands the selected node's file to <see cref="FilesTreeViewModel"/>.
    /// </summary>
    public partial class FilesTreeView : UserControl
    {
        public FilesTreeView()
        {
            InitializeComponent();
        }

        private FilesTreeViewModel ViewModel => DataContext as FilesTreeViewModel;

        private void FilesTreeView_OnLoaded(object sender, RoutedEventArgs e)
        {
            ViewModel?.Loaded.Execute(null);
        }

        private void FilesTree_OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (ViewModel is not { } viewModel)
                return;

            viewModel.SelectedManagedFiles = e.NewValue is FileTreeNode node
                ? new ObservableCollection<ManagedFile> { node.File }
                : new ObservableCollection<ManagedFile>();
            viewModel.FilesTreeSelectionChanged.Execute(null);
        }

        private void FilesTree_OnMouseMove(object sender, MouseEventArgs e)
        {
            // Dragging a selected backup file onto the databases grid restores it there.
            if (e.LeftButton == MouseButtonState.Pressed && FilesTree.SelectedItem is FileTreeNode { IsFile: true } && ViewModel?.SelectedManagedFiles is { Count: > 0 } files)
                DragDrop.DoDragDrop(FilesTree, new DataObject("ZENSANIA.ManagedFiles", files.ToList()), DragDropEffects.Copy);
        }

        private void FilesTree_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double-click on a backup file restores it.
            if (FilesTree.SelectedItem is FileTreeNode { IsFile: true } && ViewModel?.RestoreDatabase is { } command && command.CanExecute(null))
                command.Execute(null);
        }
    }
}
