using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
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

        /// <summary>
        /// Items of the files that Ctrl+click added beside the tree's own selected item.
        /// </summary>
        private readonly List<TreeViewItem> _addedItems = [];

        private void FilesTree_OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Ctrl+click that takes the tree's selected file out of the selection keeps the others.
            if (ViewModel is not { } viewModel || e.NewValue is null && Keyboard.Modifiers == ModifierKeys.Control)
                return;

            SelectOne(viewModel, e.NewValue as FileTreeNode);
        }

        private void SelectOne(FilesTreeViewModel viewModel, FileTreeNode node)
        {
            _addedItems.ForEach(item => item.ClearValue(BackgroundProperty));
            _addedItems.Clear();
            viewModel.SelectedManagedFiles = node is not null
                ? new ObservableCollection<ManagedFile> { node.File }
                : new ObservableCollection<ManagedFile>();
            viewModel.FilesTreeSelectionChanged.Execute(null);
        }

        private void FilesTree_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DependencyObject origin = e.OriginalSource as DependencyObject;
            while (origin is not null and not TreeViewItem)
                origin = VisualTreeHelper.GetParent(origin);

            if (origin is not TreeViewItem { DataContext: FileTreeNode node } item || ViewModel is not { } viewModel)
                return;

            // A plain click selects one entry; on the item the tree has selected already it reports no change.
            if (Keyboard.Modifiers != ModifierKeys.Control || !node.IsFile)
            {
                if (item.IsSelected)
                    SelectOne(viewModel, node);
                return;
            }

            // Ctrl+click adds a file to the selection or takes it out; the tree's own selection stays.
            e.Handled = true;
            var files = new ObservableCollection<ManagedFile>(viewModel.SelectedManagedFiles);
            if (files.Remove(node.File))
            {
                item.ClearValue(BackgroundProperty);
                item.IsSelected = false;
            }
            else
            {
                files.Add(node.File);
                item.Background = SystemColors.InactiveSelectionHighlightBrush;
                _addedItems.Add(item);
            }

            viewModel.SelectedManagedFiles = files;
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
