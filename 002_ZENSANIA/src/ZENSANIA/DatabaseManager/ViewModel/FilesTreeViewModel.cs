/*
 * Keeps a flat list of the managed files from every destination path of the selected server
 * configuration and turns it into a tree of nodes for display. A reload can come from server
 * selection messages, finished worker tasks, the Loaded command or RefreshFiles. It cancels any
 * earlier load, shows a skeleton root for each destination path, then scans every path
 * concurrently through BackendClient. Each path's result is merged as it arrives, and the whole
 * tree is rebuilt from the flat list each time. Every rebuild keeps expanded nodes expanded and
 * reapplies the search filter, and once all paths are done the previously selected file is
 * selected again.
 */
namespace ZENSANIA.DatabaseManager.ViewModel;

using DatabaseManager.Helper;
using DatabaseManager.Mvvm;
using DatabaseManager.Model;

using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.DatabaseManager.Contracts.Model;
using ZENSANIA.DatabaseManager.Helper;
using ZENSANIA.DatabaseManager.Mvvm;
using ZENSANIA.DatabaseManager.Model;

using Force.DeepCloner;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

public class FilesTreeViewModel : ViewModelBase
{
	/// <summary>
	/// Cancelled and replaced at the start of each load, so an older load stops merging results
	/// once a newer one has begun.
	/// </summary>
	private CancellationTokenSource? _loadCancellationSource;
	/// <summary>
	/// Configuration whose paths are being loaded. BuildNodes prefers it over the grid's current
	/// selection so the tree matches the load in progress; it is cleared once no root is loading.
	/// </summary>
	private Configuration? _loadingConfiguration;
	private ObservableCollection<ManagedFile>? _managedFiles;
	private string? _searchText;
	/// <summary>
	/// Id of the last finished worker task already handled, so a repeated status message does not
	/// trigger a second refresh.
	/// </summary>
	private Guid _lastTaskId = Guid.Empty;
	private ObservableCollection<ManagedFile> _selectedManagedFiles;
	/// <summary>
	/// Ids of destination paths whose scan has not finished yet. Such a root with no files shows as
	/// a skeleton node, and its folders are flagged as loading.
	/// </summary>
	private readonly HashSet<Guid> _loadingRootIds = [];
	/// <summary>
	/// Flat index of the files of all roots, guarded by _managedFilesLock; BuildNodes always reads
	/// from here rather than from ManagedFiles.
	/// </summary>
	private readonly List<ManagedFile> _allManagedFiles = [];
	private readonly object _managedFilesLock = new();
	/// <summary>
	/// Expanded file ids captured before a reload replaces Nodes with skeletons, so expansions
	/// survive intermediate trees that no longer contain those nodes.
	/// </summary>
	private readonly HashSet<string> _persistedExpandedFileIds = [];
	private bool _isWorking;
	private bool _filesAreEnabled;
	private RelayCommand? _filesTreeSelectionChanged;
	private RelayCommand? _loaded;
	private RelayCommand? _expandAllTree;
	private RelayCommand? _collapseAllTree;
	private ObservableCollection<FileTreeNode> _nodes = [];
	private ViewModelLocator _locator = new();

	/// <summary>
	/// Forwarded from the ribbon page's view model, so the tree and the ribbon share the same
	/// command instances and CanExecute state.
	/// </summary>
	public RelayCommand AddDestinationPath => _locator.MainRibbonPage.AddDestinationPath;
	public RelayCommand AddFolder => _locator.MainRibbonPage.AddFolder;
	public RelayCommand ArchiveFile => _locator.MainRibbonPage.ArchiveFile;
	public RelayCommand DeleteDestinationPath => _locator.MainRibbonPage.DeleteDestinationPath;
	public RelayCommand DeleteFile => _locator.MainRibbonPage.DeleteFile;
	public RelayCommand ManageDestinationPath => _locator.MainRibbonPage.ManageDestinationPath;
	public RelayCommand<string> MoveDestinationPath => _locator.MainRibbonPage.MoveDestinationPath;
	public RelayCommand OpenInExplorer => _locator.MainRibbonPage.OpenInExplorer;
	public RelayCommand OpenManagementStudio => _locator.MainRibbonPage.OpenDatabaseWithManagementStudio;
	public RelayCommand RestoreDatabase => _locator.MainRibbonPage.RestoreDatabase;

	public FilesTreeViewModel()
	{
		SelectedManagedFiles = [];
		// The message carries a Configuration, but the handler ignores it and reloads from the
		// grid's current selection.
		MessengerInstance.Register<Configuration>(this, ServerSelectionChanged);
		MessengerInstance.Register<ConfigurationWorkerStatus>(this, WorkerStatusChanged);
	}

	public ManagedFile? GetSelectedFolder()
	{
		// A plain file maps to its parent folder, looked up by FileId in ManagedFiles; the result
		// is null if that parent is not loaded.
		if (SelectedManagedFile.Type is not (ManagedFileType.Folder or ManagedFileType.DestinationPath))
		{
			return ManagedFiles.FirstOrDefault(x => x.FileId == SelectedManagedFile.ParentFolder);
		}

		return SelectedManagedFile;
	}

	public void RefreshFiles()
	{
		// The load starts without being awaited, so this returns before any files arrive.
		LoadFilesForServerAsync(_locator.ServersGrid.SelectedConfiguration);
	}

	public ObservableCollection<ManagedFile>? ManagedFiles
	{
		get => _managedFiles;
		// Replaces the flat index with the new collection's contents and rebuilds the tree. The
		// merge paths assign _managedFiles directly and raise the change themselves, because
		// _allManagedFiles already holds their merged state.
		set
		{
			_managedFiles = value;
			lock (_managedFilesLock)
			{
				_allManagedFiles.Clear();
				if (value is { Count: > 0 })
				{
					_allManagedFiles.AddRange(value);
				}
			}

			RaisePropertyChanged(() => ManagedFiles);
			BuildNodes();
		}
	}

	public ObservableCollection<FileTreeNode> Nodes
	{
		get => _nodes;
		set
		{
			_nodes = value;
			RaisePropertyChanged(() => Nodes);
		}
	}

	public string? SearchText
	{
		get => _searchText;
		set
		{
			// Skips refiltering the whole tree when the text has not changed.
			if (_searchText == value)
			{
				return;
			}

			_searchText = value;
			RaisePropertyChanged(() => SearchText);
			ApplyFilter();
		}
	}

	public ManagedFile? SelectedManagedFile => SelectedManagedFiles?.FirstOrDefault();

	public ObservableCollection<ManagedFile> SelectedManagedFiles
	{
		get => _selectedManagedFiles;
		set
		{
			_selectedManagedFiles = value;
			RaisePropertyChanged(() => SelectedManagedFiles);
		}
	}

	public bool IsWorking
	{
		get => _isWorking;
		set
		{
			_isWorking = value;
			RaisePropertyChanged(() => IsWorking);
		}
	}

	public bool FilesAreEnabled
	{
		get => _filesAreEnabled;
		set
		{
			_filesAreEnabled = value;
			RaisePropertyChanged(() => FilesAreEnabled);
			RefreshTreeExpansionCommandState();
		}
	}

	public RelayCommand FilesTreeSelectionChanged => _filesTreeSelectionChanged ??= new RelayCommand(FilesTreeSelectionChanged_Execute, () => true);

	private void FilesTreeSelectionChanged_Execute()
	{
		// Broadcasts the selection to other listeners and stores the first file's id in UI state,
		// so a later load can select it again even without a current selection. It then lets the
		// ribbon commands that depend on the selection re-evaluate.
		MessengerInstance.Send(SelectedManagedFiles);

		_locator.UiState.SetValue(UiStateArea.App, "SelectedFileId", SelectedManagedFile?.FileId);
		_locator.MainRibbonPage.DeleteFile.RaiseCanExecuteChanged();
		_locator.MainRibbonPage.BackupDatabase.RaiseCanExecuteChanged();
		_locator.MainRibbonPage.RestoreDatabase.RaiseCanExecuteChanged();
	}

	public RelayCommand Loaded => _loaded ??= new RelayCommand(Loaded_Execute, () => true);

	private void Loaded_Execute()
	{
		// A non-empty loading set means a load is underway; starting another would cancel it, so
		// repeated Loaded events are ignored.
		if (_loadingRootIds is { Count: > 0 })
		{
			return;
		}

		RefreshFiles();
	}

	public RelayCommand ExpandAllTree => _expandAllTree ??= new RelayCommand(ExpandAllTree_Execute, TreeExpansion_CanExecute);

	private void ExpandAllTree_Execute()
	{
		SetAllNodesExpanded(true);
	}

	public RelayCommand CollapseAllTree => _collapseAllTree ??= new RelayCommand(CollapseAllTree_Execute, TreeExpansion_CanExecute);

	private void CollapseAllTree_Execute()
	{
		SetAllNodesExpanded(false);
	}

	private void SetAllNodesExpanded(bool expanded)
	{
		if (Nodes is null)
		{
			return;
		}

		foreach (FileTreeNode node in Nodes)
		{
			SetNodeExpandedRecursive(node, expanded);
		}
	}

	private static void SetNodeExpandedRecursive(FileTreeNode node, bool expanded)
	{
		// Only nodes with children change state; leaves keep whatever flag they had.
		if (node.Children is { Count: > 0 })
		{
			node.IsExpanded = expanded;
		}

		foreach (FileTreeNode child in node.Children)
		{
			SetNodeExpandedRecursive(child, expanded);
		}
	}

	private bool TreeExpansion_CanExecute()
	{
		// Expand and collapse are only enabled while a tree is shown; the FilesAreEnabled setter
		// and BuildNodes re-raise CanExecute.
		return FilesAreEnabled && Nodes is { Count: > 0 };
	}

	private void RefreshTreeExpansionCommandState()
	{
		ExpandAllTree.RaiseCanExecuteChanged();
		CollapseAllTree.RaiseCanExecuteChanged();
	}

	/// <summary>
	/// Rebuilds the entire tree. Iterates over the configured DestinationPaths and groups the files
	/// by their DestinationpathId; roots that are still loading and have no files get a skeleton node.
	/// Previously expanded nodes stay expanded.
	/// </summary>
	private void BuildNodes()
	{
		// Unites the ids captured before the reload with those expanded in the current Nodes. For
		// example, a folder expanded before a refresh is missing from the skeleton tree, but its
		// id is still in _persistedExpandedFileIds, so it reopens when its root's files arrive.
		var expandedFileIds = new HashSet<string>(_persistedExpandedFileIds);
		CollectExpandedFileIds(Nodes, expandedFileIds);

		var roots = new ObservableCollection<FileTreeNode>();
		// The order of these paths decides the order of the root nodes.
		var paths = _loadingConfiguration?.DestinationPaths
			?? _locator.ServersGrid.SelectedConfiguration?.DestinationPaths
			?? [];

		lock (_managedFilesLock)
		{
			foreach (DestinationPath path in paths)
			{
				Guid rootId = path.Id;
				List<ManagedFile>? files = _allManagedFiles.Where(file => file.DestinationpathId == rootId).ToList();
				bool isRootLoading = _loadingRootIds.Contains(rootId);

				// A root without files shows a skeleton only while loading; a finished root
				// without files is left out entirely.
				if (files is null || files.Count == 0)
				{
					if (isRootLoading)
					{
						roots.Add(CreateSkeletonRootNode(path));
					}

					continue;
				}

				var lookup = new Dictionary<string, FileTreeNode>();

				foreach (ManagedFile file in files)
				{
					// Keyed by FileId, so a later entry with the same id overwrites an earlier
					// one. Folders get the loading flag while their root is still in the loading
					// set.
					lookup[file.FileId!] = new FileTreeNode(file)
					{
						IsExpanded = expandedFileIds.Contains(file.FileId!),
						IsLoading = file.Type == ManagedFileType.Folder && isRootLoading
					};
				}

				foreach (ManagedFile file in files)
				{
					FileTreeNode node = lookup[file.FileId!];

					// An entry whose id a later one took over (a folder that could not be read, then
					// its error entry) has no node of its own.
					if (node.File != file)
					{
						continue;
					}

					// A file whose parent is not in this root becomes a top-level node only if it
					// has no parent (the scanned root or its error entry) or is a folder; other
					// orphaned entries are left out of the tree.
					if (file.ParentFolder is not null && lookup.TryGetValue(file.ParentFolder, out FileTreeNode? parent))
					{
						parent.Children.Add(node);
					}
					else if (file.ParentFolder is null || file.Type == ManagedFileType.Folder)
					{
						roots.Add(node);
					}
				}
			}
		}

		// Nodes is replaced before filtering and refreshing command state, because both read
		// Nodes.
		Nodes = roots;
		ApplyFilter();
		RefreshTreeExpansionCommandState();
	}

	private void ApplyFilter()
	{
		// Text that is only whitespace trims to empty and clears the filter.
		var filter = SearchText?.Trim();

		if (string.IsNullOrEmpty(filter))
		{
			ResetFilter(Nodes);
			return;
		}

		foreach (FileTreeNode node in Nodes)
		{
			FilterNode(node, filter);
		}
	}

	/// <summary>
	/// Shows a node if its own name or any of its descendants match. Matching ancestors are
	/// expanded so the match is visible. Returns whether the node itself or a child matches.
	/// </summary>
	private static bool FilterNode(FileTreeNode node, string filter)
	{
		// This is a case-insensitive substring match; a node without a file or a file name only
		// shows through its descendants.
		bool selfMatches = node.File?.FileName?.Contains(filter, StringComparison.OrdinalIgnoreCase) == true;
		bool childMatches = false;

		foreach (FileTreeNode child in node.Children)
		{
			// The non-short-circuit |= visits every child, so each descendant gets its IsHidden
			// set even after an earlier sibling matched.
			childMatches |= FilterNode(child, filter);
		}

		node.IsHidden = !(selfMatches || childMatches);

		// Only a matching descendant expands a node; a node that matches by itself keeps its
		// expansion. Clearing the filter does not collapse what filtering expanded.
		if (childMatches)
		{
			node.IsExpanded = true;
		}

		return selfMatches || childMatches;
	}

	private static void ResetFilter(IEnumerable<FileTreeNode>? nodes)
	{
		if (nodes is null)
		{
			return;
		}

		foreach (FileTreeNode node in nodes)
		{
			node.IsHidden = false;
			ResetFilter(node.Children);
		}
	}

	private static void CollectExpandedFileIds(IEnumerable<FileTreeNode>? nodes, HashSet<string> expandedFileIds)
	{
		if (nodes is null)
		{
			return;
		}

		foreach (FileTreeNode node in nodes)
		{
			if (node.IsExpanded)
			{
				expandedFileIds.Add(node.File.FileId!);
			}

			CollectExpandedFileIds(node.Children, expandedFileIds);
		}
	}

	private void CapturePersistedExpansionState()
	{
		// The set is replaced, not added to, so ids expanded in an earlier session are dropped if
		// they are collapsed now.
		_persistedExpandedFileIds.Clear();
		CollectExpandedFileIds(Nodes, _persistedExpandedFileIds);
	}

	private void WorkerStatusChanged(ConfigurationWorkerStatus workerStatus)
	{
		// Only the most recently finished task is considered; if it matches _lastTaskId, the
		// message is ignored.
		var task = workerStatus?.TaskFinished?.LastOrDefault();

		if (App.InitialLoad || task is null || task?.Id == _lastTaskId)
		{
			return;
		}

		// Only these task types change files on disk and trigger a reload; the id is recorded for
		// any task type.
		switch (task.TaskType)
		{
			case TaskType.Create:
			case TaskType.Delete:
			case TaskType.DeleteGroup:
			case TaskType.Restore:
			case TaskType.BackupDatabase:
			case TaskType.SqlVersionindependentBackup:
			case TaskType.ArchiveInZip:
				RefreshFiles();
				break;
		}

		_lastTaskId = task.Id;
	}

	private void ServerSelectionChanged(Configuration configuration)
	{
		RefreshFiles();
	}

	private async Task LoadFilesForServerAsync(Configuration? configuration)
	{
		// Cancelling makes the previous load's root scans skip their merges; its token source is
		// disposed right away.
		_loadCancellationSource?.Cancel();
		_loadCancellationSource?.Dispose();
		_loadCancellationSource = new CancellationTokenSource();
		var cancellationToken = _loadCancellationSource.Token;

		ManagedFile? selectedFile = null;

		// Runs on the UI thread, before the skeleton tree replaces Nodes. The selection is
		// deep-cloned because the reload replaces the file objects. Without a selection, the id
		// stored in UI state is wrapped in an id-only ManagedFile, since only FileId is compared
		// later.
		ThreadingHelper.InvokeIfRequired(() =>
		{
			// Capture the expansion state before the skeleton roots/final entire tree replaces Nodes.
			CapturePersistedExpansionState();
			selectedFile = SelectedManagedFile?.DeepClone();

			if (selectedFile is null)
			{
				string? selectedFileId = _locator.UiState.GetValue(UiStateArea.App, "SelectedFileId");

				if (!string.IsNullOrEmpty(selectedFileId))
				{
					selectedFile = new ManagedFile
					{
						FileId = selectedFileId
					};
				}
			}
		});

		// Save the current tree state before reloading.
		MessengerInstance.Send(new UpdateTreeData { SaveState = true });

		ThreadingHelper.InvokeIfRequired(() =>
		{
			// IsWorking is set only when there are paths to scan, and every root appears as a
			// skeleton before any scan starts.
			IsWorking = configuration?.DestinationPaths is { Count: > 0 };
			FilesAreEnabled = true;
			PrepareSkeletonRoots(configuration);
		});

		// Without a configuration the list is cleared and the tree disabled.
		if (configuration is null)
		{
			ThreadingHelper.InvokeIfRequired(() =>
			{
				ClearManagedFiles();
				FilesAreEnabled = false;
				IsWorking = false;
			});

			return;
		}

		try
		{
			// One client is shared by all the root scans of this load.
			var backendClient = new BackendClient(configuration.ServerAdress!, configuration.IsLocalHost);
			List<DestinationPath>? paths = configuration.DestinationPaths ?? [];

			if (paths is { Count: > 0 })
			{
				// Roots scan in parallel, and each merges itself when done, so the tree fills in
				// root by root. A root's failure becomes an error entry inside LoadSingleRootAsync
				// instead of aborting the other roots.
				await Task.WhenAll(paths.Select(path => LoadSingleRootAsync(backendClient, configuration, path, cancellationToken)))
					.ConfigureAwait(true);
			}
			else
			{
				ThreadingHelper.InvokeIfRequired(() =>
				{
					ClearManagedFiles();
					IsWorking = false;
				});
			}

			// A newer load has begun, so selection and state restoration are left to it.
			if (cancellationToken.IsCancellationRequested)
			{
				return;
			}

			ThreadingHelper.InvokeIfRequired(() =>
			{
				// The file is selected again by matching FileId in the new list; if it is gone,
				// the selection is unchanged. This assignment does not broadcast the selection;
				// only the selection-changed command does.
				if (selectedFile is not null)
				{
					var found = ManagedFiles?.FirstOrDefault(x => x.FileId == selectedFile.FileId);

					if (found is not null)
					{
						SelectedManagedFiles = [found];
						SelectAndExpandNode(found.FileId!);
					}
				}

				// Restore all expandable nodes from last session.
				MessengerInstance.Send(new UpdateTreeData { RestoreState = true });
			});

		}
		catch (OperationCanceledException)
		{
			// Cancellation is swallowed here, and the finally block still runs.
			return;
		}
		finally
		{
			// Also runs for a superseded load, where it reads the loading set of the newer load.
			// The loading configuration is kept until every root has finished.
			ThreadingHelper.InvokeIfRequired(() =>
			{
				IsWorking = _loadingRootIds is { Count: > 0 };
				FilesAreEnabled = configuration is not null;

				if (_loadingRootIds is null || _loadingRootIds.Count <= 0)
				{
					_loadingConfiguration = null;
				}
			});
		}
	}

	/// <summary>
	/// Scans one destination path and continues off the UI thread, so state changes are marshalled
	/// to it. Cancellation is checked after the await and again inside the marshalled callback,
	/// because a newer load can start in between.
	/// </summary>
	private async Task LoadSingleRootAsync(BackendClient backendClient, Configuration configuration, DestinationPath path, CancellationToken cancellationToken)
	{
		try
		{
			(OperationResult result, DirectoryScanResult? scanResult) = await backendClient
				.LoadFilesForDestinationPathAsync(configuration, path, cancellationToken)
				.ConfigureAwait(false);

			if (cancellationToken.IsCancellationRequested)
			{
				return;
			}

			if (!result.Successful)
			{
				// A failed result is thrown so the general catch turns it into an error entry.
				throw result.GetException();
			}

			ThreadingHelper.InvokeIfRequired(() =>
			{
				if (cancellationToken.IsCancellationRequested)
				{
					return;
				}

				_loadingRootIds.Remove(path.Id);
				MergeRootScanResult(scanResult);
			});
		}
		catch (OperationCanceledException)
		{
			// Cancellation propagates to Task.WhenAll in LoadFilesForServerAsync, which swallows
			// it.
			throw;
		}
		catch (Exception)
		{
			// Failures of a superseded load are discarded instead of being shown.
			if (cancellationToken.IsCancellationRequested)
			{
				return;
			}

			ThreadingHelper.InvokeIfRequired(() =>
			{
				_loadingRootIds.Remove(path.Id);
				MergeRootScanResult(CreateErrorScanResult(path));
			});
		}
	}

	/// <summary>
	/// Clears the loaded files and marks every destination path of the configuration as loading,
	/// so the tree shows a skeleton root for each of them until its files arrive.
	/// </summary>
	private void PrepareSkeletonRoots(Configuration? configuration)
	{
		// Recorded so BuildNodes takes its paths from the configuration being loaded.
		_loadingConfiguration = configuration;
		lock (_managedFilesLock)
		{
			_allManagedFiles.Clear();
		}

		_loadingRootIds.Clear();

		if (configuration?.DestinationPaths is not { Count: > 0 })
		{
			// With no paths, the loading set stays empty and BuildNodes yields an empty tree.
			_managedFiles = [];
			RaisePropertyChanged(() => ManagedFiles);
			BuildNodes();
			return;
		}

		foreach (DestinationPath path in configuration.DestinationPaths)
		{
			_loadingRootIds.Add(path.Id);
		}

		_managedFiles = [];

		RaisePropertyChanged(() => ManagedFiles);
		BuildNodes();
	}

	/// <summary>
	/// Merges one root's scan result into the flat lookup index, replacing any previous files of that root.
	/// </summary>
	private void MergeRootScanResult(DirectoryScanResult? scanResult)
	{
		// A null result leaves the list and the tree unchanged.
		if (scanResult is null)
		{
			return;
		}

		lock (_managedFilesLock)
		{
			// Every earlier entry of this root is removed first, so a rescan does not duplicate
			// files; other roots are untouched.
			_allManagedFiles.RemoveAll(file => file.DestinationpathId == scanResult.DestinationPathId);

			if (scanResult.Files is { Count: > 0 })
			{
				_allManagedFiles.AddRange(scanResult.Files);
			}
		}

		// ManagedFiles becomes a fresh copy of the flat index.
		_managedFiles = new ObservableCollection<ManagedFile>(_allManagedFiles);

		RaisePropertyChanged(() => ManagedFiles);
		BuildNodes();
	}

	private static FileTreeNode CreateSkeletonRootNode(DestinationPath path)
	{
		return new FileTreeNode(new ManagedFile
		{
			FileId = path.Id.ToString() + path.FilePath,
			Type = ManagedFileType.Folder,
			PathToFile = path.FilePath,
			FileName = path.Name,
			DestinationpathId = path.Id
		})
		{
			IsLoading = true
		};
	}

	/// <summary>
	/// Scan result for a root that failed to load, holding a single error entry for that root.
	/// </summary>
	private static DirectoryScanResult CreateErrorScanResult(DestinationPath path)
	{
		// The error entry has no ParentFolder, so BuildNodes shows it as a top-level node in place
		// of the root.
		return new DirectoryScanResult()
		{
			DestinationPathId = path.Id,
			Path = path,
			Files =
			[
				new ManagedFile
				{
					FileId = path.Id.ToString() + path.FilePath,
					Type = ManagedFileType.Error,
					PathToFile = path.FilePath,
					FileName = path.Name + "(unavailable)",
					DestinationpathId = path.Id
				}
			]
		};
	}

	private void ClearManagedFiles()
	{
		lock (_managedFilesLock)
		{
			_allManagedFiles.Clear();
		}

		_loadingRootIds.Clear();
		_loadingConfiguration = null;
		// The setter rebuilds the tree; with no files and no loading roots every path is skipped,
		// so the tree ends up empty.
		ManagedFiles = [];
	}

	/// <summary>
	/// Selects the node matching <paramref name="fileId"/> and expands all of its ancestors,
	/// so the active database is visible in the tree after a refresh.
	/// </summary>
	private void SelectAndExpandNode(string fileId)
	{
		if (string.IsNullOrEmpty(fileId) || Nodes is null)
		{
			return;
		}

		// Every node is cleared first, so at most one node ends up selected.
		ClearNodeSelection(Nodes);

		foreach (FileTreeNode node in Nodes)
		{
			if (SelectAndExpandNodeRecursive(node, fileId))
			{
				break;
			}
		}
	}

	private bool SelectAndExpandNodeRecursive(FileTreeNode node, string fileId)
	{
		// The matching node is selected but not expanded; only its ancestors are expanded as the
		// recursion unwinds.
		if (node.File?.FileId == fileId)
		{
			node.IsSelected = true;
			return true;
		}

		foreach (FileTreeNode child in node.Children)
		{
			if (SelectAndExpandNodeRecursive(child, fileId))
			{
				node.IsExpanded = true;
				return true;
			}
		}

		return false;
	}

	private static void ClearNodeSelection(IEnumerable<FileTreeNode>? nodes)
	{
		if (nodes is null)
		{
			return;
		}

		foreach (FileTreeNode node in nodes)
		{
			node.IsSelected = false;
			ClearNodeSelection(node.Children);
		}
	}
}
