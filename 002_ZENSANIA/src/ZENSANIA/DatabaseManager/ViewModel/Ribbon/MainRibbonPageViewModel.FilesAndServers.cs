/*
 * Implements the ribbon commands for the file tree, destination paths and SQL connections of the
 * main window. Every handler reads the current selection through _locator (FilesTree, ServersGrid,
 * SqlServersGrid) and writes its changes back there. File and folder operations build a
 * BackendClient from the selected server configuration's address and local-host flag, send the
 * request, show any failure in a message box and then refresh the file tree. Dialogs are either
 * shown directly or sent as an OpenDialog message through MessengerInstance, after which
 * DialogResult is read. Each command is created on first access and then cached in its backing
 * field.
 */
using Force.DeepCloner;
using ZENSANIA.DatabaseManager.Contracts.Model;
using ZENSANIA.DatabaseManager.Contracts.Model.Tasks;
using ZENSANIA.DatabaseManager.Dialogs;
using ZENSANIA.DatabaseManager.Dialogs.Interface;
using ZENSANIA.DatabaseManager.Dialogs.Model;
using ZENSANIA.DatabaseManager.Helper;
using ZENSANIA.DatabaseManager.Model;
using ZENSANIA.DatabaseManager.Mvvm;
using ZENSANIA.DatabaseManager.SqlWorker.Helper;
using ZENSANIA.DatabaseManager.View.Dialog;
using ZENSANIA.DatabaseManager.ViewModel.Dialog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Windows;

namespace ZENSANIA.DatabaseManager.ViewModel.Ribbon
{
	public partial class MainRibbonPageViewModel : ViewModelBase
	{
		/// <summary>
		/// Confirms once for the whole selection, then deletes each selected file through a single
		/// BackendClient. A failed delete shows its error and the loop goes on with the next file,
		/// and the tree is refreshed once at the end whether or not some deletes failed.
		/// </summary>
		private void DeleteFile_Execute()
		{
			if(DXMessageBox.Show("Do you realy want to delete this file:\n\n" + string.Join("\n", _locator.FilesTree.SelectedManagedFiles.Select(x => {return x.FileName;})), "Confirmation", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
			{
				var backendClient = new BackendClient(_locator.ServersGrid.SelectedConfiguration.ServerAdress, _locator.ServersGrid.SelectedConfiguration.IsLocalHost);

				foreach(var managedFile in _locator.FilesTree.SelectedManagedFiles)
				{
					// The deep clone keeps the FilePath assignment below from changing the
					// destination path stored in the selected configuration.
					var destinationPath = _locator.ServersGrid.SelectedConfiguration.GetDestinationPathById(managedFile.DestinationpathId).DeepClone();
					destinationPath.FilePath = managedFile.PathToFile;

					var result = backendClient.DeleteFile(destinationPath, managedFile);
					if(!result.Successful)
					{
						DXMessageBox.Show("Error modifying database:\n" + result.ShortMessage + "\n" + result.GetException().GetAllExceptionmessages());
					}
				}

				this._locator.FilesTree.RefreshFiles();
			}
		}

		private bool DeleteFile_CanExecute()
		{
			// Only the single SelectedManagedFile is checked: it must be a File or a TaskLogFile,
			// and the file tree must have files enabled.
			return _locator.FilesTree.FilesAreEnabled && _locator.FilesTree.SelectedManagedFile != null && (_locator.FilesTree.SelectedManagedFile.Type == ManagedFileType.File || _locator.FilesTree.SelectedManagedFile.Type == ManagedFileType.TaskLogFile);
		}

		#region Explorer


		/// <summary>
		/// Created on first access and then reused, so CanExecute re-evaluation always goes to the
		/// same command instance.
		/// </summary>
		public RelayCommand AddFolder => _addFolder ?? (_addFolder = new RelayCommand(AddFolder_Execute, AddFolder_CanExecute)); 
		private void AddFolder_Execute()
		{
			var elements = new Dictionary<string, IDialogFormElement>
			{
				{ "FolderName", new TextBoxFormElement() }
			};
			var dialog = new OldFormDialog("Create Directory", null, elements);

			// Returns without a backend call when the dialog is not confirmed with OK or the
			// FolderName text is null.
			if (dialog.Dialog.ShowDialog(MessageBoxButton.OKCancel) != MessageBoxResult.OK || ((TextBoxFormElement)dialog.DialogFormElements["FolderName"]).Text == null) return;

			var fileHandlerClient = new BackendClient(_locator.ServersGrid.SelectedConfiguration.ServerAdress, _locator.ServersGrid.SelectedConfiguration.IsLocalHost);
			// The new folder is created inside the selected tree entry's location: a clone of its
			// destination path with FilePath set to that entry's PathToFile. The tree is refreshed
			// only on success.
			var destinationPath = _locator.ServersGrid.SelectedConfiguration.GetDestinationPathById(_locator.FilesTree.SelectedManagedFile.DestinationpathId).DeepClone();
			destinationPath.FilePath = _locator.FilesTree.SelectedManagedFile.PathToFile;
			var result = fileHandlerClient.CreateDirectory(destinationPath, ((TextBoxFormElement)dialog.DialogFormElements["FolderName"]).Text);
			if (!result.Successful)
			{
				DXMessageBox.Show("Error modifying database:\n" + result.ShortMessage + "\n" + result.GetException().GetAllExceptionmessages());
			}
			else
				_locator.FilesTree.RefreshFiles();
		}
		private bool AddFolder_CanExecute()
		{
			return _locator.FilesTree.SelectedManagedFile != null;
		}

		public RelayCommand OpenInExplorer => _openInExplorer ?? (_openInExplorer = new RelayCommand(OpenInExplorer_Execute, OpenInExplorer_CanExecute));

		private void OpenInExplorer_Execute()
		{
			// The null-conditional chain gives null when no tree or no entry is selected. Because
			// Directory.Exists is false for files and missing paths, Explorer only opens for
			// existing directories.
			var path = _locator.FilesTree?.SelectedManagedFile?.PathToFile;
			if (path == null || !Directory.Exists(path))
				return;

			System.Diagnostics.Process.Start("explorer.exe", path);
		}

		private bool OpenInExplorer_CanExecute()
		{
			return _locator.FilesTree.SelectedManagedFile != null;
		}


		#endregion Explorer

		#region File

		/// <summary>
		/// The command is enabled whenever one entry is selected. The handler also looks at
		/// SelectedManagedFiles to decide between single and multiple archiving.
		/// </summary>
		public RelayCommand ArchiveFile => _archiveFile ?? (_archiveFile = new RelayCommand(ArchiveFile_Execute, () => _locator.FilesTree.SelectedManagedFile != null));

		private void ArchiveFile_Execute()
		{
			// A null SelectedManagedFiles makes the lifted comparison false, so it is treated like
			// one file. For example, 3 selected files give true and 1 gives false.
			bool isMultipleFilesSelected = _locator.FilesTree.SelectedManagedFiles?.Count > 1;
			var files = isMultipleFilesSelected ? string.Join("\n", _locator.FilesTree.SelectedManagedFiles?.Select(x => { return x.FileName + x.Extension; })) : _locator.FilesTree.SelectedManagedFile.FileName + _locator.FilesTree.SelectedManagedFile.Extension;
			FormDialog backupDialog = new FormDialog("Archive File(s)", "Compress file(s):\n" + files)
			{ LabelHorizontalAlignment = System.Windows.TextAlignment.Left, DescriptionWidth = 100};
			var oneFilePerFileCheckbox = (CheckBoxFormElement)null;
			// Defaults: archive name is the selected file's FileName plus ".zip", compression
			// Higher, notification Toast, and "Delete files after" checked.
			var (filename, archivePassword, compression, notification, deleteFilesAfter) = (
				filename: backupDialog.AddTextbox("Archive filename", _locator.FilesTree.SelectedManagedFile.FileName + ".zip"),
				archivePassword: backupDialog.AddTextbox("Archive password"),
				compression: backupDialog.AddEnumCombobox<Compression>("Compression", Compression.Higher),
				notification: backupDialog.AddRadioGroup("Notification", new List<object> { "None", "Toast", "Email" }, "Toast"),
				deleteFilesAfter: backupDialog.AddCheckbox("Delete files after", true)
				);
			// With several files, an unchecked "Into one file" box is added and the archive name
			// box is disabled, because per-file tasks name each archive after its own file.
			// Checking the box enables the name again.
			if (isMultipleFilesSelected)
			{
				oneFilePerFileCheckbox = backupDialog.AddCheckbox("Into one file", false);

				filename.TextEdit.IsEnabled = false;
				oneFilePerFileCheckbox.CheckEdit.EditValueChanged += OnEditValueChanged;

				void OnEditValueChanged(object senderr, Dialogs.Controls.EditValueChangedEventArgs ee)
				{
					// The local handler captures the filename and checkbox elements. Only an
					// explicit true enables the name box.
					filename.TextEdit.IsEnabled = oneFilePerFileCheckbox?.Checked == true;
				}
			}
			if (backupDialog.ShowDialog(MessageBoxButton.OKCancel) != MessageBoxResult.OK)
				return;

			var fileHandlerClient = new BackendClient(_locator.ServersGrid.SelectedConfiguration.ServerAdress, _locator.ServersGrid.SelectedConfiguration.IsLocalHost);
			// Archive name is split into base name and extension: "report.zip" gives FileName
			// "report" and FileExtension ".zip". The notification label is parsed by name, so
			// "None", "Toast" and "Email" must match NotificationType members. DatabaseName also
			// receives the base name.
			var taskToAdd = new ArchiveInZipTask()
			{
				DestinationPath = new DestinationPath { FileName = Path.GetFileNameWithoutExtension(filename.Text), FilePath = _locator.FilesTree.SelectedManagedFile.PathToFile, FileExtension = Path.GetExtension(filename.Text), WindowsUsername = WindowsIdentity.GetCurrent().Name },
				Compression = (Compression)compression.SelectedItem,
				CreatingTime = DateTime.Now,
				NotificationType = (NotificationType)Enum.Parse(typeof(NotificationType), (string)notification.SelectedItem),
				TaskDescription = "Archive file",
				DeleteFileAfter = deleteFilesAfter.Checked == true,
				ArchivePassword = archivePassword.Text,
				UserName = WindowsIdentity.GetCurrent().Name,
				// ReSharper disable once PossibleInvalidOperationException
				DatabaseName = Path.GetFileNameWithoutExtension(filename.Text)
			};
			// Runs the per-file branch only for a multiple selection where "Into one file" is not
			// checked.
			if (isMultipleFilesSelected && oneFilePerFileCheckbox?.Checked != true && _locator.FilesTree.SelectedManagedFiles != null)
			{
				// create task for each file 
				foreach (var file in _locator.FilesTree.SelectedManagedFiles)
				{
					// Each archive goes into its source file's folder and takes the file's name
					// with a ".zip" extension. For example, file "a" with extension ".txt" at
					// folder P becomes archive P, "a", ".zip".
					taskToAdd.DestinationPath.FilePath = file.PathToFile;
					taskToAdd.DestinationPath.FileName = file.FileName;
					taskToAdd.DestinationPath.FileExtension = ".zip";
					taskToAdd.FilesToArchive = new List<ManagedFile> { file };
                    // taskToAdd is reused and changed on every pass, so each queued task gets its
                    // own deep copy of the values set in this pass, with its own Id (the status
                    // refreshes go by the Id of the last finished task).
                    var archiveTask = taskToAdd.DeepClone();
                    archiveTask.Id = Guid.NewGuid();
                    fileHandlerClient.AddArchiveTask(archiveTask);
				}
			}
			else
			{
				// One task archives the whole selection under the chosen name. If
				// SelectedManagedFiles is null, FilesToArchive is null too.
				taskToAdd.FilesToArchive = _locator.FilesTree.SelectedManagedFiles?.ToList();
				fileHandlerClient.AddArchiveTask(taskToAdd);
			}
		}
		#endregion File

		#region Server
	

		/// <summary>
		/// Wrapped in delegates because the handler takes an optional parameter. The command always
		/// calls it without a pre-selected path.
		/// </summary>
		public RelayCommand AddDestinationPath => _addDestinationPath ?? (_addDestinationPath = new RelayCommand(delegate { AddDestinationPath_Execute(); }, delegate { return _locator.ServersGrid.SelectedConfiguration != null; }));
		/// <summary>
		/// Public so other callers can pass preSelectedPath. The dialog is seeded with the
		/// configuration's Windows credentials.
		/// </summary>
		public void AddDestinationPath_Execute(string preSelectedPath = null)
		{
			var manageSqlConnectionDialogViewModel = new ManageDestinationPathDialogViewModel(_locator.ServersGrid.SelectedConfiguration.WindowsUsername, _locator.ServersGrid.SelectedConfiguration.WindowsPassword, preSelectedPath);
			var openDialog = new OpenDialog(typeof(ManageDestinationPathDialog), manageSqlConnectionDialogViewModel);
			MessengerInstance.Send(openDialog);
			// GetValueOrDefault treats a null DialogResult like Cancel, so nothing is added unless
			// the dialog returned true.
			if (!openDialog.DialogResult.GetValueOrDefault())
				return;
			_locator.ServersGrid.AddDestinationPath(manageSqlConnectionDialogViewModel.DestinationPath);
		}

		public RelayCommand ManageDestinationPath => _manageDestinationPath ?? (_manageDestinationPath = new RelayCommand(ManageDestinationPath_Execute, () => _locator.ServersGrid.SelectedConfiguration != null && _locator.FilesTree.SelectedManagedFile != null));
		private void ManageDestinationPath_Execute()
		{
			// The dialog gets the configured destination path of the selected entry itself, not a
			// clone.
			var manageSqlConnectionDialogViewModel = new ManageDestinationPathDialogViewModel(_locator.ServersGrid.SelectedConfiguration.GetDestinationPathById(_locator.FilesTree.SelectedManagedFile.DestinationpathId));
			var openDialog = new OpenDialog(typeof(ManageDestinationPathDialog), manageSqlConnectionDialogViewModel);
			MessengerInstance.Send(openDialog);
			if (!openDialog.DialogResult.GetValueOrDefault())
				return;

			// The updated path is stored, then settings are saved, then the tree is refreshed so
			// its entries reflect the changed path.
			_locator.ServersGrid.UpdateDestinationPath(manageSqlConnectionDialogViewModel.DestinationPath);
			StaticAppSettings.SaveSettings();

			_locator.FilesTree.RefreshFiles();
		}

		public RelayCommand DeleteDestinationPath => _deleteDestinationPath ?? (_deleteDestinationPath = new RelayCommand(DeleteDestinationPath_Execute, () => _locator.ServersGrid.SelectedConfiguration != null && _locator.FilesTree.SelectedManagedFile != null));
		private void DeleteDestinationPath_Execute()
		{
			if (DXMessageBox.Show("Are you sure you want to delete the destination path. (No files will be deleted!)", "Confirm", MessageBoxButton.YesNo, MessageBoxImage.Error) != MessageBoxResult.Yes)
				return;

			// A null id, meaning no selected entry, skips the removal. Only the configuration
			// entry is removed.
			var id = new ViewModelLocator().FilesTree.SelectedManagedFile?.DestinationpathId;
			if (id != null)
				new ViewModelLocator().ServersGrid.RemoveDestinationPath(id.Value);
		}
		public RelayCommand<string> MoveDestinationPath => _moveDestinationPathConnection ?? (_moveDestinationPathConnection = new RelayCommand<string>(MoveDestinationPath_Execute, (direction) => _locator.FilesTree?.SelectedManagedFile != null));
		private void MoveDestinationPath_Execute(string moveUp)
		{
			// ReSharper disable once AssignmentIsFullyDiscarded
			_ = bool.TryParse(moveUp, out var result);

			_locator.ServersGrid.MoveDestinationPath(_locator.FilesTree.SelectedManagedFile.DestinationpathId, result);
		}


		#region Sql
		public RelayCommand AddSqlConnection => _addSqlConnection ?? (_addSqlConnection = new RelayCommand(AddSqlConnection_Execute, AddSqlConnection_CanExecute));

		private void AddSqlConnection_Execute()
		{
			var manageSqlConnectionDialogViewModel = new ManageSqlConnectionDialogViewModel();
			var openDialog = new OpenDialog(typeof(ManageSqlConnectionDialog), manageSqlConnectionDialogViewModel);
			MessengerInstance.Send(openDialog);
			if (!openDialog.DialogResult.GetValueOrDefault())
				return;

			// add the sql connection to configuration.
			if (_locator.ServersGrid.SelectedConfiguration.SQLServerConnections == null)
			{
				// The collection is created on first use so that Add below always has a target.
				_locator.ServersGrid.SelectedConfiguration.SQLServerConnections = new System.Collections.ObjectModel.ObservableCollection<SQLServerConnection>();
			}
			_locator.ServersGrid.SelectedConfiguration.SQLServerConnections.Add(manageSqlConnectionDialogViewModel.SqlConnection);

			// must call this first
			_locator.SqlServersGrid.RefreshSqlServers();

			// RefreshSqlServers has to run first because this lookup searches SqlConnections for
			// the new connection's Id.
			_locator.SqlServersGrid.SelectedSqlConnection = _locator.SqlServersGrid.SqlConnections?.FirstOrDefault(x => x.Id == manageSqlConnectionDialogViewModel.SqlConnection?.Id);
		}

		private bool AddSqlConnection_CanExecute()
		{
			return _locator.ServersGrid.SelectedConfiguration != null;
		}

		public RelayCommand DeleteSqlConnection => _deleteSqlConnection ?? (_deleteSqlConnection = new RelayCommand(DeleteSqlConnection_Execute, DeleteSqlConnection_CanExecute));

		private void DeleteSqlConnection_Execute()
		{
			if (DXMessageBox.Show("Do you realy want to delete the selected Sql connection?", "Confirm", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
				return;
			// Removes the selection from the grid's collection, then selects the first remaining
			// connection, or null when the list is now empty.
			_locator.SqlServersGrid.SqlConnections.Remove(_locator.SqlServersGrid.SelectedSqlConnection);
			_locator.SqlServersGrid.SelectedSqlConnection = _locator.SqlServersGrid.SqlConnections.FirstOrDefault();
		}

		private bool DeleteSqlConnection_CanExecute()
		{
			return _locator.ServersGrid.SelectedConfiguration != null && _locator.SqlServersGrid.SelectedSqlConnection != null;
		}
		/// <summary>
		/// Reuses DeleteSqlConnection_CanExecute, so editing is enabled under exactly the same
		/// conditions as deleting.
		/// </summary>
		public RelayCommand EditSqlConnection => _editSqlConnection ?? (_editSqlConnection = new RelayCommand(EditSqlConnection_Execute, DeleteSqlConnection_CanExecute));

		private void EditSqlConnection_Execute()
		{
			var manageSqlConnectionDialogViewModel = new ManageSqlConnectionDialogViewModel(_locator.SqlServersGrid.SelectedSqlConnection);
			var openDialog = new OpenDialog(typeof(ManageSqlConnectionDialog), manageSqlConnectionDialogViewModel);
			MessengerInstance.Send(openDialog);
			if (!openDialog.DialogResult.GetValueOrDefault())
				return;

			// update it in the list
			var old = _locator.SqlServersGrid.SqlConnections.FirstOrDefault(c => c.Id == _locator.SqlServersGrid.SelectedSqlConnection.Id);
			var index = old != null ? _locator.SqlServersGrid.SqlConnections.IndexOf(old) : -1;
			if (index >= 0)
				_locator.SqlServersGrid.SqlConnections[index] = manageSqlConnectionDialogViewModel.SqlConnection;
			_locator.SqlServersGrid.SelectedSqlConnection = _locator.SqlServersGrid.SqlConnections.FirstOrDefault(x => x.Id == manageSqlConnectionDialogViewModel.SqlConnection.Id);
		}

		public RelayCommand<string> MoveSqlConnection => _moveSqlConnection ?? (_moveSqlConnection = new RelayCommand<string>(MoveSqlConnection_Execute, (direction) => _locator.SqlServersGrid?.SelectedSqlConnection != null));
		private void MoveSqlConnection_Execute(string moveUp)
		{
			// ReSharper disable once AssignmentIsFullyDiscarded
			_ = bool.TryParse(moveUp, out var result);
			// Bounds examples with 3 connections: index 0 moving up returns, index 2 moving down
			// returns (Count - 1 = 2), and index 1 moving up calls Move(1, 0).
			var destinationPathIndex = _locator.SqlServersGrid.SqlConnections.IndexOf(_locator.SqlServersGrid.SelectedSqlConnection);
			if (result && destinationPathIndex <= 0)
				return;
			if (!result && destinationPathIndex >= _locator.SqlServersGrid.SqlConnections.Count - 1)
				return;

			// Move selected item
			_locator.SqlServersGrid.SqlConnections.Move(destinationPathIndex, result ? destinationPathIndex - 1 : destinationPathIndex + 1);
		}
		public RelayCommand OpenServerInfo => _openServerInfo ?? (_openServerInfo = new RelayCommand(OpenServerInfo_Execute, () => _locator.SqlServersGrid.SelectedSqlConnection != null));

		private void OpenServerInfo_Execute()
		{
			// The details view model is created without arguments. The window is shown modally
			// through WPF's ShowDialog.
			var serverInfoViewModel = new SqlServerDetailsViewModel();
			(new SqlServerDetails{DataContext = serverInfoViewModel}).ShowDialog();
		}
		public RelayCommand OpenSqlServerWithManagementStudio => _openSqlServerWithManagementStudio ?? (_openSqlServerWithManagementStudio =  new RelayCommand(OpenSqlServerWithManagementStudio_Execute, OpenSqlServerWithManagementStudio_CanExecute));

		private void OpenSqlServerWithManagementStudio_Execute()
		{
			// Passes the selected connection and null as the second argument.
			ManagementStudioHelper.StartVisualStudio(_locator.SqlServersGrid.SelectedSqlConnection, null);
		}

		private bool OpenSqlServerWithManagementStudio_CanExecute()
		{
			// Enabled only when the helper reports an installation and a SQL connection is
			// selected.
			return ManagementStudioHelper.IsInstalled && _locator.SqlServersGrid.SelectedSqlConnection != null;
		}
		#endregion Sql

		#endregion Server

	}
}
