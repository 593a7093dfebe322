/*
 * Wraps a ManagedFile as a node of the file tree view, adding UI state flags that are changed
 * through Set and a collection of child nodes.
 */
using ZENSANIA.DatabaseManager.Mvvm;
using ZENSANIA.DatabaseManager.Contracts.Model;
using System.Collections.ObjectModel;

namespace ZENSANIA.DatabaseManager.Model
{
    public class FileTreeNode : ObservableObject
    {
        private bool _isExpanded;
        private bool _isHidden;
        private bool _isSelected;
        private bool _isLoading;

        /// <summary>
        /// The collection is get-only, so the tree changes by adding or removing nodes here, never
        /// by replacing the collection.
        /// </summary>
        public ObservableCollection<FileTreeNode> Children { get; } = [];

        public FileTreeNode(ManagedFile file)
        {
            File = file;
        }

        public ManagedFile File { get; }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set { Set(ref _isExpanded, value); }
        }

        public bool IsHidden
        {
            get { return _isHidden; }
            set { Set(ref _isHidden, value); }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set { Set(ref _isSelected, value); }
        }

        public bool IsLoading
        {
            get { return _isLoading; }
            set { Set(ref _isLoading, value); }
        }

        /// <summary>
        /// Computed from File on each read and true only for database entries, so directories,
        /// roots and errors are not files.
        /// </summary>
        public bool IsFile
        {
            get
            {
                return File.Type == ManagedFileType.Database;
            }
        }
    }
}
