/*
 * Provides the ribbon commands for saved configurations and for databases on the selected SQL
 * connection. Configuration commands edit, reorder, duplicate, export and import entries in
 * `ServersGrid.ConfigurationsList`. Database commands back up, refresh, delete, modify, open,
 * inspect and change the compatibility mode of databases. All commands read their state from the
 * shared `_locator` grids: `ServersGrid.SelectedConfiguration`,
 * `SqlServersGrid.SelectedSqlConnection` and the `DatabasesGrid` selections. Each command is
 * created once and cached in a backing field, and its CanExecute predicate checks that the
 * selections its Execute method reads are present. Database operations build task objects and pass
 * them to a `BackendClient`, which is built from the selected configuration's server address and
 * local-host flag.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Threading.Tasks;
using System.Windows;
using Force.DeepCloner;
using Microsoft.Win32;
using ZENSANIA.DatabaseManager.Contracts;
using ZENSANIA.DatabaseManager.Contracts.Model;
using ZENSANIA.DatabaseManager.Contracts.Model.Email;
using ZENSANIA.DatabaseManager.Contracts.Model.Tasks;
using ZENSANIA.DatabaseManager.Dialogs;
using ZENSANIA.DatabaseManager.Helper;
using ZENSANIA.DatabaseManager.Model;
using ZENSANIA.DatabaseManager.Mvvm;
using ZENSANIA.DatabaseManager.Properties;
using ZENSANIA.DatabaseManager.View.Dialog;
using ZENSANIA.DatabaseManager.ViewModel.Dialog;
using ZENSANIA.SerializeHelper;
using ZENSANIA.SerializeHelper.Model;
using ZENSANIA.DatabaseManager.SqlWorker.Helper;
using Boolean = System.Boolean;
using Exception = System.Exception;
using ICommand = System.Windows.Input.ICommand;
using String = System.String;
using Task = System.Threading.Tasks.Task;
using ZENSANIA.DataTransfer.DTO.Common;

namespace ZENSANIA.DatabaseManager.ViewModel.Ribbon
{
    public partial class MainRibbonPageViewModel : ViewModelBase
    {
        /// <summary>
        /// Edits the selected configuration in a dialog opened through the messenger.
        /// `DialogResult` is read right after `Send`, so the code relies on the dialog having
        /// closed and set its result by then.
        /// </summary>
        private void EditConnection_Execute()
        {
            var viewModel = new ManageConfigurationDialogViewModel(_locator.ServersGrid.SelectedConfiguration);
            var eventArgs = new OpenDialog(typeof(ManageConfigurationDialog), viewModel);
            MessengerInstance.Send(eventArgs);

            if (eventArgs.DialogResult == true)
            {
                // The entry to replace is found by Id rather than by reference. The dialog's
                // Configuration object then takes the old entry's position in the list, so the
                // order stays the same.
                var oldValue = _locator.ServersGrid.ConfigurationsList
                   .FirstOrDefault(c => c.Id == _locator.ServersGrid.SelectedConfiguration
                       .Id);
                var index = _locator.ServersGrid.ConfigurationsList.IndexOf(oldValue);
                _locator.ServersGrid.ConfigurationsList[index] = viewModel.Configuration;
                // Selects the object now stored in the list, found by Id, so the selection refers
                // to the list entry that replaced the old one.
                _locator.ServersGrid.SelectedConfiguration = _locator.ServersGrid.ConfigurationsList
                    .FirstOrDefault(x => x.Id == viewModel.Configuration.Id);
            }
        }

        /// <summary>
        /// The command parameter is a direction string. The CanExecute predicate ignores it and
        /// only requires a selected configuration.
        /// </summary>
        public RelayCommand<String> MoveServerConnection => _moveServerConnection ?? (_moveServerConnection = new RelayCommand<String>(MoveServerConnection_Execute, direction => _locator.ServersGrid?.SelectedConfiguration != null));

        private void MoveServerConnection_Execute(String moveUp)
        {
            // Only a string that `Boolean.TryParse` reads as true, such as "true" or "True", moves
            // the entry up. Anything else moves it down, including "false", null and unparsable
            // text.
            var up = Boolean.TryParse(moveUp, out var directionBool) && directionBool;
            var index = _locator.ServersGrid.ConfigurationsList.IndexOf(_locator.ServersGrid.SelectedConfiguration);
            // Stops at the list boundaries. For example, in a list of three, index 0 cannot move
            // up, and index 2 cannot move down because 2 >= 3 - 1.
            if (up && index <= 0)
            {
                return;
            }
            if (!up && index >= _locator.ServersGrid.ConfigurationsList.Count - 1)
            {
                return;
            }
            // `ObservableCollection.Move` raises a single move notification, so bound views
            // reorder the item instead of seeing a remove and an add.
            _locator.ServersGrid.ConfigurationsList.Move(index, up ? index - 1 : index + 1);
        }

        public RelayCommand DuplicateConfiguration =>
            _duplicateConfiguration ?? (_duplicateConfiguration = new RelayCommand(DuplicateConfiguration_Execute,
                () => _locator.ServersGrid.SelectedConfiguration != null));

        /// <summary>
        /// The selected configuration is deep-cloned first so the duplicate shares no nested
        /// objects with the original. `CreateCopy` is then called only on the clone, so the
        /// original stays untouched. The import prompt describes this step as generating new Ids.
        /// </summary>
        private void DuplicateConfiguration_Execute()
        {
            var dupl = _locator.ServersGrid.SelectedConfiguration.DeepClone();
            dupl.CreateCopy();
            _locator.ServersGrid.ConfigurationsList.Add(dupl);
        }

        public RelayCommand ExportConfiguration => _exportConfiguration ?? (_exportConfiguration = new RelayCommand(ExportConfiguration_Execute,
            () => _locator.ServersGrid.SelectedConfiguration != null));

        private void ExportConfiguration_Execute()
        {
            try
            {
                var configuration = _locator.ServersGrid.SelectedConfiguration;
                // The suggested file name combines the configuration name with the current date
                // formatted as yyyyMMdd. The overwrite prompt asks before replacing an existing
                // file.
                var sfd = new SaveFileDialog
                {
                    Filter = "Configuration(*.xml)|*.xml",

                    OverwritePrompt = true,
                    DefaultExt = "*.xml",
                    FileName = $"Export Configuration {configuration.Name} - {DateTime.Now:yyyyMMdd}"
                };


                if (sfd.ShowDialog() == true)
                {
                    // `SaveObjectToXml` takes the directory and the file name separately, so the
                    // chosen path is split.
                    var s = new Serializer();
                    s.SaveObjectToXml(configuration, Path.GetDirectoryName(sfd.FileName), Path.GetFileName(sfd.FileName));
                }
            }
            catch (Exception e)
            {
                // Any exception from the dialog or from serialization is shown in an
                // `ExceptionDialog` whose quit button only closes it. The exception is not
                // rethrown, so the command simply ends.
                var exceptionDialog =
                    new ExceptionDialog(e) { QuitButtonCustomText = "Close" };
                exceptionDialog.QuitEvent += dialog => dialog.Close();
                exceptionDialog.ShowDialog();
            }
        }

        /// <summary>
        /// The CanExecute predicate always returns true, because importing needs no selection.
        /// </summary>
        public RelayCommand ImportConfiguration => _importConfiguration ?? (_importConfiguration = new RelayCommand(ImportConfiguration_Execute,
            () => true));

        private void ImportConfiguration_Execute()
        {
            var fbd = new OpenFileDialog
            {
                Filter = "Configuration(*.xml)|*.xml",
                DefaultExt = "*.xml"
            };
            if (fbd.ShowDialog() == true)
            {
                // The deserializer reports success through the out result. The returned
                // configuration is used only after `result.Successful` has been checked.
                var d = new Deserializer();
                var configuration = d.OpenFromXml<Configuration>(Path.GetDirectoryName(fbd.FileName),
                    out var result, null, Path.GetFileName(fbd.FileName));

                if (!result.Successful)
                {
                    DXMessageBox.Show("Configuration could not be imported:\n" +
                                  $"{result.Error}\n" +
                                      $"{result.Exception}",
                        "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                // When the Id already exists, there are three outcomes: overwrite the existing
                // entry, import a copy with new Ids, or import nothing if both prompts are
                // declined.
                if (_locator.ServersGrid.ConfigurationsList.Any(x => x.Id == configuration.Id))
                {
                    var result2 = DXMessageBox.Show("The Configuration does already exist, " +
                                        "do you want to Overwrite the existing one? " +
                                        "All data of the existing configuration will be lost!",
                    "Warning", MessageBoxButton.YesNo, MessageBoxImage.Warning);
                    if (result2 == MessageBoxResult.Yes)
                    {
                        // Removing and then adding puts the imported configuration at the end of
                        // the list, not at the old entry's position as `EditConnection_Execute`
                        // does.
                        _locator.ServersGrid.ConfigurationsList.Remove(
                            _locator.ServersGrid.ConfigurationsList.FirstOrDefault(x => x.Id == configuration.Id));
                        _locator.ServersGrid.ConfigurationsList.Add(configuration);
                    }
                    else
                    {
                        var result3 = DXMessageBox.Show("Do you want to import the configuration as a duplicate (New Ids will be generated)?",
                            "Warning", MessageBoxButton.YesNo, MessageBoxImage.Warning);
                        if (result3 == MessageBoxResult.Yes)
                        {
                            // `CreateCopy` is called before adding, so the imported copy no longer
                            // collides with the existing Id.
                            configuration.CreateCopy();
                            _locator.ServersGrid.ConfigurationsList.Add(configuration);
                        }
                    }
                }
                else
                {
                    // When there is no Id collision, the configuration is appended with its Ids
                    // unchanged.
                    _locator.ServersGrid.ConfigurationsList.Add(configuration);
                }
            }
        }

        /// <summary>
        /// Builds one `BackupDatabaseTask` per selected database and queues each one separately.
        /// The server, configuration and dialog values are read again on every iteration.
        /// </summary>
        private void CreateBackupTask(ObservableCollection<SqlDatabase> selectedDatabases, BackupDatabaseDialogViewModel backupDatabaseDialogViewModel)
        {
            selectedDatabases.ForEach(database =>
            {
                var serverSetting = _locator.SqlServersGrid.SelectedSqlConnection;
                // The `[DatabaseName]` placeholder is replaced per database in both the file name
                // and the description. For example, "[DatabaseName]_full" becomes "Sales_full" for
                // the database Sales.
                var task = new BackupDatabaseTask
                {
                    ServerSetting = serverSetting,
                    DatabaseName = database.Name,
                    DestinationPath = backupDatabaseDialogViewModel.BackupPath,
                    BackupFilename = backupDatabaseDialogViewModel.BackupFilename.Replace("[DatabaseName]", database.Name),
                    TaskDescription = backupDatabaseDialogViewModel.TaskDescription.Replace("[DatabaseName]", database.Name),
                    BackupCompressionType = backupDatabaseDialogViewModel.SelectedComrepssion,
                    ArchivePassword = backupDatabaseDialogViewModel.Password,
                    DeleteDatabaseAfter = backupDatabaseDialogViewModel.DeleteDatabaseAfterBackup,
                    NotificationType = backupDatabaseDialogViewModel.SelectedNotificationType,
                    CreatingTime = DateTime.Now,
                    TaskType = TaskType.BackupDatabaseTask,
                    TempPath = _locator.ServersGrid.SelectedConfiguration.TemPath
				};
                // Email settings are attached only when the notification type is Email. They
                // combine the configuration's email server with the addresses entered in the
                // dialog; for other notification types the value is null.
                task.SendEmailSettings = backupDatabaseDialogViewModel.SelectedNotificationType.Equals(NotificationType.Email) ? new SendEmailSettings()
                    {
                        EmailServerSetting = _locator.ServersGrid.SelectedConfiguration.EmailServerSetting, 
                        EmailAdresses = backupDatabaseDialogViewModel.EmailAdresses
                    } 
                    : null;
                task.TaskState = TaskState.Pending;
                // The null-conditional operator leaves `UserName` null if no Windows identity is
                // returned.
                task.UserName = WindowsIdentity.GetCurrent()?.Name;
                task.OverwriteExistingBackup = backupDatabaseDialogViewModel.OverwriteExistingBackup;

                // This is true only when `IsLocalHost()` returns false and the destination is not
                // a UNC path. For example, a remote server with a destination of C:\Backups gives
                // true, while \\share\backups gives false. A local server gives false, and so does
                // a null server setting, because null == false is false.
                task.BackupToTempFirst =
                    serverSetting?.IsLocalHost() == false &&
                    !(new System.Uri(task.DestinationPath.FullPath).IsUnc);

                // Sets the backup file name on the destination path object, so its full path names
                // the backup file.
                task.DestinationPath.FileName = task.BackupFilename;
#pragma warning disable CS0618 // Type or member is obsolete
                // A new `BackendClient` is created for each database from the selected
                // configuration's server address and local-host flag. `AddBackupTask` then submits
                // the task.
                var backendClient = new BackendClient(_locator.ServersGrid.SelectedConfiguration.ServerAdress,
					_locator.ServersGrid.SelectedConfiguration.IsLocalHost);
                backendClient.AddBackupTask(task);
            });
        }

        /// <summary>
        /// Follows the same per-database flow as `CreateBackupTask`, but with the
        /// version-independent task type. This task sets no compression, archive password or
        /// temp-first flag, and it adds table exclude settings.
        /// </summary>
        private void CreateSqlServerIndependentBackupTask(ObservableCollection<SqlDatabase> selectedDatabases, BackupDatabaseDialogViewModel backupDatabaseDialogViewModel)
        {
            selectedDatabases.ForEach(database =>
            {
                var task = new SqlVersionindependentBackupTask
                {
                    ServerSetting = _locator.SqlServersGrid.SelectedSqlConnection,
                    DatabaseName = database.Name,
                    Destination = backupDatabaseDialogViewModel.BackupPath,
                    BackupFilename = backupDatabaseDialogViewModel.BackupFilename.Replace("[DatabaseName]", database.Name),
                    TaskDescription = backupDatabaseDialogViewModel.TaskDescription.Replace("[DatabaseName]", database.Name),
                    DeleteDatabaseAfter = backupDatabaseDialogViewModel.DeleteDatabaseAfterBackup,
                    NotificationType = backupDatabaseDialogViewModel.SelectedNotificationType,
                    CreatingTime = DateTime.Now,
                    TaskType = TaskType.SqlVersionindependentBackupTask,
                    TempPath = _locator.ServersGrid.SelectedConfiguration.TemPath
				};
                task.SendEmailSettings = backupDatabaseDialogViewModel.SelectedNotificationType.Equals(NotificationType.Email) ? new SendEmailSettings()
                {
                    EmailServerSetting = _locator.ServersGrid.SelectedConfiguration.EmailServerSetting,
                    EmailAdresses = backupDatabaseDialogViewModel.EmailAdresses
                }
                    : null;
                task.TaskState = TaskState.Pending;
                task.UserName = WindowsIdentity.GetCurrent()?.Name;
                task.OverwriteExistingBackup = backupDatabaseDialogViewModel.OverwriteExistingBackup;
                // A preset chosen in `SelectedExcludeSettings` takes priority. Otherwise settings
                // are built from the free-text exclude string and its type. A blank or
                // whitespace-only string means no exclusion, so the value is null.
                task.ExcludeSettings = backupDatabaseDialogViewModel.SelectedExcludeSettings ??
                                       (String.IsNullOrWhiteSpace(backupDatabaseDialogViewModel.ExcludeString)
                                           ? null
                                           : new BackupTableExcludeSettings()
                                           {
                                               ExcludeString = backupDatabaseDialogViewModel.ExcludeString,
                                               StringType = backupDatabaseDialogViewModel.ExcludeStringType
                                           });

                // Sets the backup file name on the destination object, just as `CreateBackupTask`
                // does for `DestinationPath`.
                task.Destination.FileName = task.BackupFilename;

#pragma warning disable CS0618 // Type or member is obsolete
                var backendClient = new BackendClient(_locator.ServersGrid.SelectedConfiguration.ServerAdress,
					_locator.ServersGrid.SelectedConfiguration.IsLocalHost);
                backendClient.AddBackupTask(task);
            });
        }

        public RelayCommand RefreshDatabases => _refreshDatabases ?? (_refreshDatabases = new RelayCommand(RefreshDatabases_Execute, RefreshDatabases_CanExecute));

        private void RefreshDatabases_Execute()
        {
            _locator.DatabasesGrid.RefreshDatabases();
        }

        /// <summary>
        /// Refreshing needs both a selected configuration and a selected SQL connection, because
        /// `RefreshDatabases` works against that server.
        /// </summary>
        private Boolean RefreshDatabases_CanExecute()
        {
            return _locator.ServersGrid.SelectedConfiguration != null && _locator.SqlServersGrid.SelectedSqlConnection != null;
        }

        public RelayCommand DeleteDatabase => _deleteDatabase ?? (_deleteDatabase = new RelayCommand(DeleteDatabase_Execute,
            DeleteDatabase_CanExecute));

        private void DeleteDatabase_Execute()
        {
            // The confirmation lists every selected database name on its own line before asking.
            var result = DXMessageBox.Show(
                "This will delete the following database(s) and kill all connections\n " +
                string.Join("\n", _locator.DatabasesGrid.SelectedSqlDatabases.Select(x => x.Name)) + "\n\n Are you sure?",
                "Warning", MessageBoxButton.YesNo, MessageBoxImage.Warning);

            if (result == MessageBoxResult.Yes)
            {
                LoadingBar.Show("Preparing for delete");
#pragma warning disable CS0618 // Type or member is obsolete
                // A single `BackendClient` serves all deletions, which are sent one after another.
                // The loading bar text is updated for each database.
                var backendClient = new BackendClient(_locator.ServersGrid.SelectedConfiguration.ServerAdress,
					_locator.ServersGrid.SelectedConfiguration.IsLocalHost);
                foreach (var database in _locator.DatabasesGrid.SelectedSqlDatabases)
        {
            LoadingBar.ChangeText("Deleting database " + database.Name);
            backendClient.DeleteDatabase(new DeleteDatabaseTask
            {
                DatabaseName = database.Name,
                ServerSetting = _locator.SqlServersGrid.SelectedSqlConnection,
                CreatingTime = DateTime.Now,
                TaskDescription = "Deleting database " + database.Name,
                TaskState = TaskState.Pending,
                TaskType = TaskType.DeleteDatabaseTask,
                UserName = WindowsIdentity.GetCurrent().Name
            });
        }

        // The database list is refreshed once, after all delete calls have returned, and then the
        // loading bar is hidden.
        _locator.DatabasesGrid.RefreshDatabases();
                LoadingBar.Hide();
            }
        }

        private Boolean DeleteDatabase_CanExecute()
        {
            // The check uses the single `SelectedSqlDatabase` and
            // `SelectedDatabaseIsRegularDatabase`. Execute, however, iterates over
            // `SelectedSqlDatabases`.
            return _locator.DatabasesGrid.SelectedSqlDatabase != null &&
                   _locator.DatabasesGrid.SelectedDatabaseIsRegularDatabase &&
                   _locator.SqlServersGrid.SelectedSqlConnection != null &&
                   _locator.ServersGrid.SelectedConfiguration != null;
        }

        public RelayCommand ModifyDatabase => _modifyDatabase ?? (_modifyDatabase = new RelayCommand(ModifyDatabase_Execute,
            ModifyDatabase_CanExecute));

        private void ModifyDatabase_Execute()
        {
#pragma warning disable CS0618 // Type or member is obsolete
            var backendClient = new BackendClient(_locator.ServersGrid.SelectedConfiguration.ServerAdress,
				_locator.ServersGrid.SelectedConfiguration.IsLocalHost);
            var connection = _locator.SqlServersGrid.SelectedSqlConnection;
            var oldDbName = _locator.DatabasesGrid.SelectedSqlDatabase.Name;
            var oldDbStatus = _locator.DatabasesGrid.SelectedSqlDatabase.IsAccessible;
            // The form is prefilled with the current name and online state, so any change can be
            // detected by comparing against `oldDbName` and `oldDbStatus`.
            var dialog = new FormDialog("Modify Database", "Here you can Edit Database Properties")
            {
                LabelHorizontalAlignment = TextAlignment.Left, DescriptionWidth = 100
            };
            var tbName = dialog.AddTextbox("Database Name", oldDbName);
            var cbOnline = dialog.AddCheckbox("Online", oldDbStatus);
            var result = dialog.ShowDialog(MessageBoxButton.OKCancel);
            if (result == MessageBoxResult.OK)
            {
                LoadingBar.Show("Modifying Database");
                // Only changed values are sent; unchanged ones become null. For example, renaming
                // Sales to Sales2 while leaving Online as it was gives `NewDatabaseName` "Sales2"
                // and `Online` null.
                var modifyDatabaseTask = new ModifyDatabaseTask
                {
                    NewDatabaseName = (tbName.Text != oldDbName) ? tbName.Text : null,
                    Online = cbOnline.Checked == oldDbStatus ? null : cbOnline.Checked,
                    CreatingTime = DateTime.Now,
                    DatabaseName = oldDbName,
                    NotificationType = NotificationType.None,
                    TaskDescription = $"Modifying database {oldDbName}",
                    TaskState = TaskState.Pending,
                    TaskType = TaskType.ModifyDatabaseTask,
                    UserName = WindowsIdentity.GetCurrent().Name,
                    ServerSetting = connection
                };
                // After the call, the loading bar is hidden and the list is refreshed whether or
                // not the call succeeded. A failure is then reported with the short message and
                // all nested exception messages.
                var operationResult = backendClient.ModifyDatabase(modifyDatabaseTask);
                LoadingBar.Hide();
                _locator.DatabasesGrid.RefreshDatabases();
                if (!operationResult.Successful)
                {
                    DXMessageBox.Show("Error modifying database:\n" +
                        $"{operationResult.ShortMessage}\n" +
                                      $"{operationResult.GetException().GetAllExceptionmessages()}");
                }
            }
        }

        private Boolean ModifyDatabase_CanExecute()
        {
            return _locator.DatabasesGrid.SelectedSqlDatabase != null;
        }

        public RelayCommand OpenWithQueryViewer => _openWithQueryViewer ?? (_openWithQueryViewer = new RelayCommand(OpenWithQueryViewer_Execute,
            () => _locator.DatabasesGrid.SelectedSqlDatabase != null));

        private void OpenWithQueryViewer_Execute()
        {
            // The viewer's view model is bound to the selected connection and database before the
            // window is created.
            var queryViewerViewModel = new QueryViewerViewModel();
            queryViewerViewModel.SetSmoServer(_locator.SqlServersGrid.SelectedSqlConnection,
                _locator.DatabasesGrid.SelectedSqlDatabase);


            var queryViewer = new QueryViewer
            {
                DataContext = queryViewerViewModel
            };
            // `Cleanup` is called when the window closes, which ties the view model's lifetime to
            // the non-modal window opened by `Show`.
            queryViewer.Closed += (sender, args) =>
            {
                queryViewerViewModel.Cleanup();
            };
            queryViewer.Show();
        }

        public RelayCommand OpenDatabaseWithManagementStudio => _openManagementStudio ?? (_openManagementStudio = new RelayCommand(OpenManagementStudio_Execute,
            OpenManagementStudio_CanExecute));

        private void OpenManagementStudio_Execute()
        {
            // Passes the selected connection and the database name to the helper. The CanExecute
            // predicate also requires `ManagementStudioHelper.IsInstalled`.
            ManagementStudioHelper.StartVisualStudio(_locator.SqlServersGrid.SelectedSqlConnection, _locator.DatabasesGrid.SelectedSqlDatabase.Name);
        }

        private Boolean OpenManagementStudio_CanExecute()
        {
            return ManagementStudioHelper.IsInstalled && _locator.SqlServersGrid.SelectedSqlConnection != null &&
                   _locator.DatabasesGrid.SelectedSqlDatabase != null;
        }

        public RelayCommand OpenDatabaseInfos => _openDatabaseInfos ?? (_openDatabaseInfos = new RelayCommand(OpenDatabaseInfos_Execute,
            () => _locator.DatabasesGrid.SelectedSqlDatabase != null));

        private void OpenDatabaseInfos_Execute()
        {
            var database = _locator.DatabasesGrid.SelectedSqlDatabase;

            // This null check repeats the CanExecute guard, so a direct call with no selection
            // returns quietly.
            if (database == null)
            {
                return;
            }

            // Snapshot databases get their own info view and skip the details dialog.
            if (database.IsSnapshot)
            {
                ShowSnapshotDatabaseInfos(database);
                return;
            }

            // The details dialog receives the connection, the database and the selected
            // configuration, and it is opened through the messenger like the configuration dialog.
            var viewModel = new DatabaseDetailsViewModel(_locator.SqlServersGrid.SelectedSqlConnection, database, _locator.ServersGrid.SelectedConfiguration);
            MessengerInstance.Send(new OpenDialog(typeof(DatabaseDetails), viewModel));
        }

        public RelayCommand ChangeCompatibilityMode => _changeCompatibilityMode ?? (_changeCompatibilityMode =
                                                           new RelayCommand(ChangeCompatibilityMode_Execute,
                                                               ChangeCompatibilityMode_CanExecute));

        private Boolean ChangeCompatibilityMode_CanExecute()
        {
            // Besides the usual selections, this command requires `SqlServerInfo` to be loaded for
            // the selected server.
            return _locator.DatabasesGrid.SelectedSqlDatabase != null &&
                   _locator.DatabasesGrid.SqlServerInfo != null &&
                   _locator.ServersGrid.SelectedConfiguration != null &&
                   _locator.SqlServersGrid.SelectedSqlConnection != null;
        }
    }
}
