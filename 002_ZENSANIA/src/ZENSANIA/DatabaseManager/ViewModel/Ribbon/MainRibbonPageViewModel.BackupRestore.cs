/*
 * Ribbon actions for database maintenance: changing a database's compatibility level, restoring
 * databases from managed backup files or from a picked file, and starting backups. Each action
 * reads the current selection from the grids and tree reached through _locator, validates it,
 * shows a dialog, and turns the dialog's answers into a task object. The task goes to a
 * BackendClient built from the selected configuration's server address. Compatibility changes go
 * through ModifyDatabase and their response is checked at once, while restore tasks are handed to
 * AddRestoreTask without reading any result. Files with the .inbak extension become
 * version-independent restore tasks, and every other file becomes a RestoreDatabaseTask.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Principal;
using Force.DeepCloner;
using Microsoft.Win32;
using System.Windows;
using System;
using ZENSANIA.DatabaseManager;
using ZENSANIA.DatabaseManager.Contracts;
using ZENSANIA.DatabaseManager.Dialogs;
using ZENSANIA.DatabaseManager.Dialogs.Model;
using ZENSANIA.DatabaseManager.Helper;
using ZENSANIA.DatabaseManager.Model;
using ZENSANIA.DatabaseManager.Mvvm;
using ZENSANIA.DatabaseManager.SqlWorker.Helper;
using ZENSANIA.DatabaseManager.ViewModel.Dialog;
using ZENSANIA.SerializeHelper;
using ZENSANIA.DataTransfer.DTO;
using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.DatabaseManager.Contracts.Model.Tasks;
using ZENSANIA.DatabaseManager.View;
using ZENSANIA.DatabaseManager.View.Dialog;
using ZENSANIA.DatabaseManager.Contracts.Model;
using ZENSANIA.DatabaseManager.Contracts.Model.Email;
using Task = System.Threading.Tasks.Task;

namespace ZENSANIA.DatabaseManager.ViewModel.Ribbon
{
    public partial class MainRibbonPageViewModel : ViewModelBase
    {
        #region Databases Backup/Restore

        /// <summary>
        /// Lets the user pick a new compatibility level for the selected database and applies it
        /// through the backend; every early return leaves the database untouched.
        /// </summary>
        private void ChangeCompatibilityMode_Execute()
        {
            // With no selected database the method returns silently, without an error dialog.
            var selectedDatabase = _locator.DatabasesGrid.SelectedSqlDatabase;
            if (selectedDatabase == null)
                return;

            // The offered levels are derived from the server's current compatibility level; when
            // SqlServerInfo is null the helper receives null.
            var options = CompatibilityOptionsHelper
                .BuildOptions(_locator.DatabasesGrid.SqlServerInfo?.CurrentCompatibilityLevel)
                .ToList();

            // An empty option list ends the action with an error, so later code can rely on
            // options having at least one entry, which options.Last() needs.
            if (!options.Any())
            {
                DialogHelper.ShowError("No compatibility levels are available for this server.");
                return;
            }

            var currentLevel = selectedDatabase.CompatibilityLevel;
            // If no option matches the database's current level, the last option is preselected
            // instead; options.Last() cannot throw here because of the empty check above.
            var currentOption = options.FirstOrDefault(x => x.Level == currentLevel) ?? options.Last();

            // The dialog title carries the database name, so the user sees which database will
            // change.
            var dialog = new FormDialog(
                $"Change Compatibility Mode ({selectedDatabase.Name})",
                "Compatibility mode controls which SQL Server feature set is enabled. \n" +
                "Lower modes limit functionality but can help legacy applications. Changing this setting can impact database \n" +
                "behavior; ensure this aligns with vendor guidance.")
            {
                LabelHorizontalAlignment = TextAlignment.Left,
                DescriptionWidth = 220
            };

            // The margin adds space above and below the warning, and wrapping keeps the long
            // sentence inside the given width.
            var warningText = dialog.AddText(null, "Warning: switching to a lower compatibility mode may disable newer engine features and should be validated in a test environment.", null, null, 360);
            warningText.TextBlock.Margin = new Thickness(0, 8, 0, 12);
            warningText.TextBlock.TextWrapping = TextWrapping.Wrap;
            dialog.OverwriteWidth = 380;

            // The combobox shows only the Display strings, so the chosen entry must be mapped back
            // to an option by its text after the dialog closes.
            var comboItems = options.Select(x => (object)x.Display).ToList();

            var comboElement = dialog.AddCombobox("Compatibility", comboItems, currentOption.Display, null, 160);

            // Any result other than OK cancels without changes.
            if (dialog.ShowDialog(MessageBoxButton.OKCancel) != MessageBoxResult.OK)
                return;

            var selectedDisplay = comboElement.SelectedItem as string;
            // The lookup ignores case; if SelectedItem is not a string or matches no option,
            // selectedOption is null and an error is shown instead of sending a task.
            var selectedOption = options.FirstOrDefault(x => string.Equals(x.Display, selectedDisplay, StringComparison.OrdinalIgnoreCase));
            if (selectedOption == null)
            {
                DialogHelper.ShowError("No compatibility level was selected.");
                return;
            }

            // Choosing the level the database already has skips the backend call and only informs
            // the user.
            if (selectedDatabase.CompatibilityLevel == selectedOption.Level)
            {
                DXMessageBox.Show("The database already uses the selected compatibility level.", "No Changes Required", MessageBoxButton.OK,
                    MessageBoxImage.Information);
                return;
            }

            // The client targets the server address of the configuration selected in ServersGrid,
            // while the task itself carries the SQL connection selected in SqlServersGrid.
            var backendClient = new BackendClient(_locator.ServersGrid.SelectedConfiguration.ServerAdress,
                _locator.ServersGrid.SelectedConfiguration.IsLocalHost);

            // The task is stamped with the current time and Windows user, starts in Waiting state
            // and sends no notification; CompatibilityLevel carries the chosen level.
            var modifyDatabaseTask = new ModifyDatabaseTask()
            {
                CreatingTime = DateTime.Now,
                DatabaseName = selectedDatabase.Name,
                TaskState = TaskState.Waiting,
                TaskType = TaskType.ModifyDatabase,
                UserName = WindowsIdentity.GetCurrent()?.Name,
                ServerSetting = _locator.SqlServersGrid.SelectedSqlConnection,
                TaskDescription = $"Updating compatibility level for {selectedDatabase.Name}",
                NotificationType = NotificationType.None,
                CompatibilityLevel = selectedOption.Level
            };

            // ModifyDatabase returns a response right here; on failure the short message and, when
            // present, every nested exception message are shown, and the grid is not refreshed.
            var response = backendClient.ModifyDatabase(modifyDatabaseTask);
            if (!response.Successful)
            {
                DialogHelper.ShowError("Error updating compatibility level:\n" + response.ShortMessage + "\n" + response.GetException()?.GetAllExceptionmessages());
                return;
            }

            // Reloads the database list so the changed level can appear in the grid.
            _locator.DatabasesGrid.RefreshDatabases();
        }


        #region RestoreBackup/RestoreFromFile
        /// <summary>
        /// The command is created on first access and the same instance is returned afterwards,
        /// with RestoreDatabase_CanExecute deciding whether it is enabled.
        /// </summary>
        public RelayCommand RestoreDatabase
        {
            get { return _restoreDatabase ?? (_restoreDatabase = new RelayCommand(RestoreDatabase_Execute, RestoreDatabase_CanExecute)); }
        }

        /// <summary>
        /// Restores the backup files selected in FilesTree. After the server and path checks, it
        /// opens one restore dialog per selected file and queues one restore task for each
        /// confirmed dialog.
        /// </summary>
        private void RestoreDatabase_Execute()
        {
            // ToList takes a snapshot of the selection, so selection changes while dialogs are
            // open do not alter the files being processed.
            var managedFiles = _locator.FilesTree.SelectedManagedFiles.ToList();
            var sqlServerInfo = _locator.DatabasesGrid.SqlServerInfo;
            var sqlConnection = _locator.SqlServersGrid.SelectedSqlConnection;
            var configuration = _locator.ServersGrid.SelectedConfiguration;
            var backupFile = _locator.ServersGrid.SelectedConfiguration.GetDestinationPathById(_locator.FilesTree.SelectedManagedFile.DestinationpathId)?.DeepClone() ?? new DestinationPath();

            backupFile.FileName = _locator.FilesTree.SelectedManagedFile.FileName;
            backupFile.FileExtension = _locator.FilesTree.SelectedManagedFile.Extension;
            backupFile.FilePath = _locator.FilesTree.SelectedManagedFile.PathToFile;

            // A disabled databases grid is treated as having no working SQL connection, and
            // nothing is restored.
            if (!_locator.DatabasesGrid.DatabasesGridEnabled)
            {
                DXMessageBox.Show("No connection to SQL server. Please check the configuration!", "Resore Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            // For a remote SQL server, the error appears only when no selected file is on a
            // network location and the temp path is known to be local. A null TemPath or null
            // IsNetworkPath makes the == false comparison false, so that case passes this check.
            if (!sqlConnection.IsLocalHost())
            {
                if (!managedFiles.Any(x => x.IsNetworkLocation()) && _locator.ServersGrid.SelectedConfiguration?.TemPath?.IsNetworkPath == false)
                {
                    DXMessageBox.Show("Local files cannot be restored on remote servers due to Microsoft SQL Server restrictions. To restore them, your local files or temp path musst be in UNC paths.", "Resore Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
            }
            // Archives need a temp path; a null TemPath or a blank FilePath stops the restore
            // before any dialog opens.
            if (managedFiles.Any(x => x.IsArchiveFile))
            {
                if (string.IsNullOrWhiteSpace(_locator.ServersGrid.SelectedConfiguration.TemPath?.FilePath))
                {
                    DXMessageBox.Show("No temp path is set in current configuration. Restoring archives is not possible!", "No Temp Path", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
            }

            // Archives bound for a remote server also need a temp path that CheckIfIsNetworkPath
            // accepts. TemPath cannot be null here, because the previous check has already
            // returned when an archive is selected and TemPath is null.
            if (managedFiles.Any(x => x.IsArchiveFile) && !_locator.ServersGrid.SelectedConfiguration.TemPath.CheckIfIsNetworkPath() && !sqlConnection.IsLocalHost())
            {
                DXMessageBox.Show("The current temp path is not unc. Restoring archives is only possible on local archives on local servers. Please change the temp path to unc to restore this database.", "No Temp Path", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }


            // Reassigned in each loop pass, so it holds the most recently opened dialog.
            OpenDialog dialog = null;

            // Each file gets its own dialog and task; a return inside this lambda ends only the
            // current file's pass, not the method.
            managedFiles.ForEach(managedFile =>
            {

                // The backup path sent to the backend is rebuilt from the file's complete path.
                // For files under a configured destination, that destination's Windows credentials
                // and network flag are copied on, so the task carries the same access settings.
                var backupDestinationPath = new DestinationPath(managedFile.GetCompletePath());

                if (managedFile.DestinationpathId != null)
                {
                    var backupDestination = _locator.ServersGrid.SelectedConfiguration.GetDestinationPathById(managedFile.DestinationpathId);

                    backupDestinationPath.WindowsUsername = backupDestination.WindowsUsername;
                    backupDestinationPath.WindowsPassword = backupDestination.WindowsPassword;
                    backupDestinationPath.IsNetworkPath = backupDestination.IsNetworkPath;
                }

                // The view model receives all selected files, not only the current one, together
                // with the server info, connection and configuration captured above.
                var restoreDatabaseDialogViewModel = new RestoreDatabaseDialogViewModel(managedFiles, sqlServerInfo, sqlConnection, configuration);
                dialog = new OpenDialog(typeof(RestoreDatabaseDialog), restoreDatabaseDialogViewModel);

                // Sending the OpenDialog through the messenger shows the dialog; DialogResult and
                // the view model's properties are read right after Send, so they must be set by
                // the time Send returns.
                MessengerInstance.Send(dialog);

                // The target server is taken from the dialog's choice rather than from
                // SqlServersGrid.
                var selectedSqlServer = restoreDatabaseDialogViewModel.SelectedSqlServer;
                if (dialog.DialogResult == true)
                {
                    // The extension comparison is exact and case-sensitive, so only a literal
                    // .inbak takes the version-independent path and, for example, .INBAK falls
                    // through to the regular task.
                    if (managedFile.Extension == ".inbak")
                    {
                        // The [BackupFileName] placeholder in the name and description is replaced
                        // by the file name; for example, Restore_[BackupFileName] with file Sales
                        // becomes Restore_Sales. Email settings are attached only when Email
                        // notification is chosen. Exclude settings use the selected preset, else a
                        // new one built from a non-blank ExcludeString, else null.
                        var restoreTask = new SqlVersionindependentRestoreTask()
                        {
                            ServerSetting = selectedSqlServer,
                            DatabaseName = restoreDatabaseDialogViewModel.DatabaseNameOnServer.Replace("[BackupFileName]", managedFile.FileName),
                            TaskDescription = restoreDatabaseDialogViewModel.TaskDescription.Replace("[BackupFileName]", managedFile.FileName),
                            OverwriteExisting = restoreDatabaseDialogViewModel.OverwriteExistingDatabase,
                            NotificationType = restoreDatabaseDialogViewModel.SelectedNotificationType,
                            CreateUser = restoreDatabaseDialogViewModel.ZensaniaUserCreationType,
                            CreatingTime = DateTime.Now,
                            TaskType = TaskType.SqlVersionIndependentRestore,
                            TempPath = _locator.ServersGrid.SelectedConfiguration.TemPath,
                            UserName = WindowsIdentity.GetCurrent()?.Name,
                            TaskState = TaskState.Waiting,
                            SendEmailSettings = restoreDatabaseDialogViewModel.SelectedNotificationType.Equals(NotificationType.Email) ?
                                new SendEmailSettings()
                                {
                                    EmailServerSetting = _locator.ServersGrid.SelectedConfiguration.EmailServerSetting,
                                    EmailAdresses = restoreDatabaseDialogViewModel.EmailAdresses,
                                }
                                : null,
                            BackupFile = backupDestinationPath,
                            ExcludeSettings = restoreDatabaseDialogViewModel.SelectedExcludeSettings ?? (string.IsNullOrWhiteSpace(restoreDatabaseDialogViewModel.ExcludeString) ? null : new BackupTableExcludeSettings()
                            {
                                ExcludeString = restoreDatabaseDialogViewModel.ExcludeString,
                                StringType = restoreDatabaseDialogViewModel.ExcludeStringType
                            }
                            )
                        };

                        // The target location follows a fixed precedence: a non-blank custom
                        // folder, then a selected network location, then a Datenbanken folder on
                        // the chosen drive, used only for a non-local server. For example, a drive
                        // letter of E:\ gives E:\Datenbanken. With none of these, both path
                        // properties stay unset.
                        if (!string.IsNullOrWhiteSpace(restoreDatabaseDialogViewModel.CustomFolderToRestoreDatabase))
                            restoreTask.PathToDiffrentDatabaseLocation = restoreDatabaseDialogViewModel.CustomFolderToRestoreDatabase;
                        else if (restoreDatabaseDialogViewModel.SelectedNetworkLocation != null)
                            restoreTask.PathToDiffrentDatabaseLocation = restoreDatabaseDialogViewModel.SelectedNetworkLocation.Path;
                        else if (!restoreDatabaseDialogViewModel.ServerIsLocal && restoreDatabaseDialogViewModel.SelectedDriveToRestore != null)
                            restoreTask.PathToDifferentDrive = Path.Combine(restoreDatabaseDialogViewModel.SelectedDriveToRestore.Driveletter, "Datenbanken");


                        // A new client is created for each task and points at the selected
                        // configuration's server.
                        var backendClient = new BackendClient(_locator.ServersGrid.SelectedConfiguration.ServerAdress,
                            _locator.ServersGrid.SelectedConfiguration.IsLocalHost);
                        // The task is only queued; nothing is read back from AddRestoreTask here.
                        backendClient.AddRestoreTask(restoreTask);

                        // Skips the regular restore task below for this file; the loop continues
                        // with the next file.
                        return;

                    }

                    // Because && binds tighter than ||, CopyToTempFirst is true in three cases:
                    // the destination is a network path, the file path is UNC and the target is
                    // not local, or the temp path is a network path, the target is not local and
                    // the file is not UNC. For example, a local file restored to a remote server
                    // with a UNC temp path gives true through the last clause. Unlike the .inbak
                    // task, this one also carries the archive password.
                    var response = new RestoreDatabaseTask()
                    {
                        CopyToTempFirst = backupDestinationPath.IsNetworkPath || (new Uri(managedFile.FullFilePath).IsUnc && selectedSqlServer?.IsLocalHost() != true)
                                          || _locator.ServersGrid.SelectedConfiguration?.TemPath?.IsNetworkPath == true && selectedSqlServer?.IsLocalHost() != true && !new Uri(managedFile.FullFilePath).IsUnc,
                        ServerSetting = selectedSqlServer,
                        DatabaseName = restoreDatabaseDialogViewModel.DatabaseNameOnServer.Replace("[BackupFileName]", managedFile.FileName),
                        TaskDescription = restoreDatabaseDialogViewModel.TaskDescription.Replace("[BackupFileName]", managedFile.FileName),
                        ArchivePassword = restoreDatabaseDialogViewModel.Password,
                        CreateUser = restoreDatabaseDialogViewModel.ZensaniaUserCreationType,
                        OverwriteExisting = restoreDatabaseDialogViewModel.OverwriteExistingDatabase,
                        NotificationType = restoreDatabaseDialogViewModel.SelectedNotificationType,
                        CreatingTime = DateTime.Now,
                        TaskType = TaskType.RestoreDatabase,
                        TempPath = _locator.ServersGrid.SelectedConfiguration.TemPath,
                        UserName = WindowsIdentity.GetCurrent()?.Name,
                        TaskState = TaskState.Waiting,
                        SendEmailSettings = restoreDatabaseDialogViewModel.SelectedNotificationType.Equals(NotificationType.Email) ?
                            new SendEmailSettings()
                            {
                                EmailServerSetting = _locator.ServersGrid.SelectedConfiguration.EmailServerSetting,
                                EmailAdresses = restoreDatabaseDialogViewModel.EmailAdresses,
                            }
                            : null,
                        BackupFile = backupDestinationPath
                    };

                    // Same location precedence as for the .inbak task: custom folder, then network
                    // location, then a drive folder for non-local servers.
                    if (!string.IsNullOrWhiteSpace(restoreDatabaseDialogViewModel.CustomFolderToRestoreDatabase))
                        response.PathToDiffrentDatabaseLocation = restoreDatabaseDialogViewModel.CustomFolderToRestoreDatabase;
                    else if (restoreDatabaseDialogViewModel.SelectedNetworkLocation != null)
                        response.PathToDiffrentDatabaseLocation = restoreDatabaseDialogViewModel.SelectedNetworkLocation.Path;
                    else if (!restoreDatabaseDialogViewModel.ServerIsLocal && restoreDatabaseDialogViewModel.SelectedDriveToRestore != null)
                        response.PathToDifferentDrive = Path.Combine(restoreDatabaseDialogViewModel.SelectedDriveToRestore.Driveletter, "Datenbanken");



                    // Queued through a fresh client, like the .inbak task.
                    var client = new BackendClient(_locator.ServersGrid.SelectedConfiguration.ServerAdress,
                        _locator.ServersGrid.SelectedConfiguration.IsLocalHost);
                    client.AddRestoreTask(response);
                }
            });


        }
        /// <summary>
        /// Restoring needs a configuration, a SQL connection and a selected tree item of type File.
        /// These checks also guard the SelectedManagedFile and SelectedConfiguration dereferences
        /// at the start of RestoreDatabase_Execute.
        /// </summary>
        private bool RestoreDatabase_CanExecute()
        {
            return _locator.ServersGrid.SelectedConfiguration != null
                   && _locator.SqlServersGrid.SelectedSqlConnection != null
                   && _locator.FilesTree.SelectedManagedFile != null
                   && _locator.FilesTree.SelectedManagedFile.Type == ManagedFileType.File;
        }

        /// <summary>
        /// Created once on first access, like RestoreDatabase.
        /// </summary>
        public RelayCommand RestoreDatabaseFromFile
        {
            get { return _restoreDatabaseFromFile ?? (_restoreDatabaseFromFile = new RelayCommand(RestoreDatabaseFromFile_Execute, RestoreDatabaseFromFile_CanExecute)); }
        }

        /// <summary>
        /// Lets the user pick one backup or archive file from disk and hands its path to
        /// RestoreDatabaseWithPath.
        /// </summary>
        private void RestoreDatabaseFromFile_Execute()
        {
            var openFileDialog = new OpenFileDialog()
            {
                Title = "Pick Database File to restore(Only local Files!)",
                Filter = @"Database Files|*.bak;*.dat;*.zip;*.7z;*.rar;",
                Multiselect = false
            };
            // ShowDialog returns a nullable bool; GetValueOrDefault turns null into false, so only
            // a confirmed pick continues.
            if (openFileDialog.ShowDialog().GetValueOrDefault())
            {
                var filePath = openFileDialog.FileName;

                RestoreDatabaseWithPath(filePath);
            }
        }

        /// <summary>
        /// Restores a single file given by path without the file picker. It checks the temp path
        /// and connection, opens one restore dialog, and queues a task for every file in the
        /// dialog's BackupFiles list.
        /// </summary>
        public void RestoreDatabaseWithPath(string filePath)
        {
            // Blank input returns silently.
            if (string.IsNullOrWhiteSpace(filePath))
                return;

            // filePath must be absolute, because the Uri constructor throws for a relative path. A
            // UNC path also needs a configured temp directory that Directory.Exists finds from
            // this machine.
            if (new Uri(filePath).IsUnc)
            {
                if (string.IsNullOrWhiteSpace(_locator.ServersGrid?.SelectedConfiguration?.TemPath?.FullPath)
                    || !Directory.Exists(_locator.ServersGrid?.SelectedConfiguration?.TemPath?.FullPath))
                {
                    DXMessageBox.Show("The database lies on an network storage and needs to be copied to a temp path. But no temp path is configured!", "Resore Error", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
            }

            // Same connection check as in RestoreDatabase_Execute, but shown as a warning.
            if (!_locator.DatabasesGrid.DatabasesGridEnabled)
            {
                DXMessageBox.Show("No connection to SQL server. Please check the configuration!", "Resore Error", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            OpenDialog dialog = null;
            // The file is wrapped in a one-element ManagedFile list; server info, connection and
            // configuration are read from the locator at this moment.
            var restoreDatabaseDialogViewModel = new RestoreDatabaseDialogViewModel(new List<ManagedFile>() { new ManagedFile(filePath) }, _locator.DatabasesGrid.SqlServerInfo, _locator.SqlServersGrid.SelectedSqlConnection, _locator.ServersGrid.SelectedConfiguration);
            dialog = new OpenDialog(typeof(RestoreDatabaseDialog), restoreDatabaseDialogViewModel);

            // As in RestoreDatabase_Execute, the dialog result and choices must be set when Send
            // returns.
            MessengerInstance.Send(dialog);
            var selectedSqlServer = restoreDatabaseDialogViewModel.SelectedSqlServer;
            if (dialog.DialogResult == true)
            {
                // Iterates the dialog's BackupFiles rather than the list passed in, so the view
                // model's list decides which files receive tasks.
                restoreDatabaseDialogViewModel.BackupFiles.ForEach(managedFile =>
                {
                    // Same case-sensitive extension test as in RestoreDatabase_Execute; the return
                    // below again ends only this file's pass.
                    if (managedFile.Extension == ".inbak")
                    {
                        // Built like the .inbak task in RestoreDatabase_Execute, but BackupFile
                        // comes straight from FullFilePath, with no destination credentials or
                        // network flag copied.
                        var restoreTask = new SqlVersionindependentRestoreTask()
                        {
                            ServerSetting = selectedSqlServer,
                            DatabaseName = restoreDatabaseDialogViewModel.DatabaseNameOnServer.Replace("[BackupFileName]", managedFile.FileName),
                            TaskDescription = restoreDatabaseDialogViewModel.TaskDescription.Replace("[BackupFileName]", managedFile.FileName),
                            OverwriteExisting = restoreDatabaseDialogViewModel.OverwriteExistingDatabase,
                            NotificationType = restoreDatabaseDialogViewModel.SelectedNotificationType,
                            CreateUser = restoreDatabaseDialogViewModel.ZensaniaUserCreationType,
                            CreatingTime = DateTime.Now,
                            TaskType = TaskType.SqlVersionIndependentRestore,
                            TempPath = _locator.ServersGrid.SelectedConfiguration.TemPath,
                            UserName = WindowsIdentity.GetCurrent()?.Name,
                            TaskState = TaskState.Waiting,
                            SendEmailSettings = restoreDatabaseDialogViewModel.SelectedNotificationType.Equals(NotificationType.Email) ?
                                new SendEmailSettings()
                                {
                                    EmailServerSetting = _locator.ServersGrid.SelectedConfiguration.EmailServerSetting,
                                    EmailAdresses = restoreDatabaseDialogViewModel.EmailAdresses,
                                }
                                : null,
                            BackupFile = new DestinationPath(managedFile.FullFilePath),
                            ExcludeSettings = restoreDatabaseDialogViewModel.SelectedExcludeSettings ?? (string.IsNullOrWhiteSpace(restoreDatabaseDialogViewModel.ExcludeString) ? null : new BackupTableExcludeSettings()
                            {
                                ExcludeString = restoreDatabaseDialogViewModel.ExcludeString,
                                StringType = restoreDatabaseDialogViewModel.ExcludeStringType
                            }
                            )
                        };

                        // The target location precedence is identical to the other restore paths.
                        if (!string.IsNullOrWhiteSpace(restoreDatabaseDialogViewModel.CustomFolderToRestoreDatabase))
                            restoreTask.PathToDiffrentDatabaseLocation = restoreDatabaseDialogViewModel.CustomFolderToRestoreDatabase;
                        else if (restoreDatabaseDialogViewModel.SelectedNetworkLocation != null)
                            restoreTask.PathToDiffrentDatabaseLocation = restoreDatabaseDialogViewModel.SelectedNetworkLocation.Path;
                        else if (!restoreDatabaseDialogViewModel.ServerIsLocal && restoreDatabaseDialogViewModel.SelectedDriveToRestore != null)
                            restoreTask.PathToDifferentDrive = Path.Combine(restoreDatabaseDialogViewModel.SelectedDriveToRestore.Driveletter, "Datenbanken");


                        // A fresh client per file, aimed at the selected configuration's server.
                        var backendClient = new BackendClient(_locator.ServersGrid.SelectedConfiguration.ServerAdress,
                            _locator.ServersGrid.SelectedConfiguration.IsLocalHost);
                        backendClient.AddRestoreTask(restoreTask);

                        // Skips the regular task for this file only.
                        return;

                    }

                    // The first two clauses together reduce to "the file path is UNC", whatever
                    // the server. So a copy to temp happens for any UNC file, or for a local file
                    // when the temp path is a network path and the target server is not local. For
                    // example, a UNC file on a local server gives true, and a local file on a
                    // local server with a local temp path gives false.
                    var response = new RestoreDatabaseTask()
                    {
                        CopyToTempFirst = selectedSqlServer?.IsLocalHost() == true && new Uri(managedFile.FullFilePath).IsUnc
                            || selectedSqlServer?.IsLocalHost() != true && new Uri(managedFile.FullFilePath).IsUnc
                            || _locator.ServersGrid.SelectedConfiguration?.TemPath?.IsNetworkPath == true && selectedSqlServer?.IsLocalHost() != true && !new Uri(managedFile.FullFilePath).IsUnc,
                        ServerSetting = selectedSqlServer,
                        DatabaseName = restoreDatabaseDialogViewModel.DatabaseNameOnServer.Replace("[BackupFileName]", managedFile.FileName),
                        TaskDescription = restoreDatabaseDialogViewModel.TaskDescription.Replace("[BackupFileName]", managedFile.FileName),
                        ArchivePassword = restoreDatabaseDialogViewModel.Password,
                        CreateUser = restoreDatabaseDialogViewModel.ZensaniaUserCreationType,
                        OverwriteExisting = restoreDatabaseDialogViewModel.OverwriteExistingDatabase,
                        NotificationType = restoreDatabaseDialogViewModel.SelectedNotificationType,
                        CreatingTime = DateTime.Now,
                        TaskType = TaskType.RestoreDatabase,
                        TempPath = _locator.ServersGrid.SelectedConfiguration.TemPath,
                        UserName = WindowsIdentity.GetCurrent()?.Name,
                        TaskState = TaskState.Waiting,
                        SendEmailSettings = restoreDatabaseDialogViewModel.SelectedNotificationType.Equals(NotificationType.Email) ?
                            new SendEmailSettings()
                            {
                                EmailServerSetting = _locator.ServersGrid.SelectedConfiguration.EmailServerSetting,
                                EmailAdresses = restoreDatabaseDialogViewModel.EmailAdresses,
                            }
                            : null,
                        BackupFile = new DestinationPath(managedFile.FullFilePath)
                    };

                    // Same location precedence: custom folder, then network location, then a drive
                    // folder for non-local servers.
                    if (!string.IsNullOrWhiteSpace(restoreDatabaseDialogViewModel.CustomFolderToRestoreDatabase))
                        response.PathToDiffrentDatabaseLocation = restoreDatabaseDialogViewModel.CustomFolderToRestoreDatabase;
                    else if (restoreDatabaseDialogViewModel.SelectedNetworkLocation != null)
                        response.PathToDiffrentDatabaseLocation = restoreDatabaseDialogViewModel.SelectedNetworkLocation.Path;
                    else if (!restoreDatabaseDialogViewModel.ServerIsLocal && restoreDatabaseDialogViewModel.SelectedDriveToRestore != null)
                        response.PathToDifferentDrive = Path.Combine(restoreDatabaseDialogViewModel.SelectedDriveToRestore.Driveletter, "Datenbanken");

                    // Queued through a fresh client, without reading a result.
                    var client = new BackendClient(_locator.ServersGrid.SelectedConfiguration.ServerAdress,
                        _locator.ServersGrid.SelectedConfiguration.IsLocalHost);
                    client.AddRestoreTask(response);
                });
            }
        }

        /// <summary>
        /// Only a selected connection and a non-empty connection list are required; no tree
        /// selection is needed, because the file comes from the picker or the caller.
        /// </summary>
        private bool RestoreDatabaseFromFile_CanExecute()
        {
            return _locator.SqlServersGrid.SelectedSqlConnection != null && _locator.SqlServersGrid.SqlConnections.Any();
        }
        #endregion

        #region BackupDatabase
        /// <summary>
        /// Created once on first access and enabled by BackupDatabase_CanExecute.
        /// </summary>
        public RelayCommand BackupDatabase
        {
            get { return _backupDatabase ?? (_backupDatabase = new RelayCommand(BackupDatabase_Execute, BackupDatabase_CanExecute)); }
        }

        /// <summary>
        /// Backups need a selected regular database and a selected tree item that is not a Version
        /// entry, since that item supplies the destination and folder.
        /// </summary>
        private bool BackupDatabase_CanExecute()
        {
            return _locator.DatabasesGrid.SelectedSqlDatabase != null
                && _locator.DatabasesGrid.SelectedDatabaseIsRegularDatabase
                && _locator.FilesTree.SelectedManagedFile != null
                && _locator.FilesTree.SelectedManagedFile.Type != ManagedFileType.Version;
        }

        /// <summary>
        /// Builds the backup target from the tree selection and opens the backup dialog for all
        /// selected databases. On OK it hands them to one of two task creators, chosen by the
        /// dialog.
        /// </summary>
        public void BackupDatabase_Execute()
        {
            var configuration = _locator.ServersGrid.SelectedConfiguration;
            // DeepClone gives a separate copy of the configured destination, so overwriting
            // FilePath next does not alter the configuration; without a matching destination an
            // empty DestinationPath is used.
            var backupDestination = configuration.GetDestinationPathById(_locator.FilesTree.SelectedManagedFile.DestinationpathId)?.DeepClone() ?? new DestinationPath();
            var backupFolder = _locator.FilesTree.GetSelectedFolder();
            var tempPath = _locator.ServersGrid.SelectedConfiguration?.TemPath;

            // The folder of the current tree selection becomes the target folder, while the
            // destination's other settings are kept.
            backupDestination.FilePath = backupFolder.PathToFile;

            // Every selected database is backed up, not only the focused one; the dialog receives
            // their names, while the task creators receive the database objects.
            var sqlDatabases = _locator.DatabasesGrid.SelectedSqlDatabases;
            var databases = sqlDatabases.Select(x => x.Name).ToArray();
            // The Express flag is true only when server info exists and reports an Express
            // edition; a missing SqlServerInfo counts as not Express.
            var backupDialogViewmodel = new BackupDatabaseDialogViewModel(databases, _locator.SqlServersGrid.SelectedSqlConnection, backupDestination, tempPath, _locator.DatabasesGrid?.SqlServerInfo?.IsExpressEdition == true);
            var dialog = new OpenDialog(typeof(BackupDatabaseDialog), backupDialogViewmodel);

            // Send shows the dialog; its result and the view model's choices are read once it
            // returns.
            MessengerInstance.Send(dialog);
            if (dialog.DialogResult == true)
            {
                // The dialog's version-independent option decides which creator receives the
                // databases and dialog settings; cancelling creates no tasks.
                if (backupDialogViewmodel.UseSqlServerVersionIndependentBackup)
                {
                    CreateSqlServerIndependentBackupTask(sqlDatabases, backupDialogViewmodel);
                }
                else
                {
                    CreateBackupTask(sqlDatabases, backupDialogViewmodel);
                }
            }
        }

        /// <summary>
        /// Created once on first access and enabled by CreateDatabaseSnapshot_CanExecute.
        /// </summary>
        public RelayCommand CreateDatabaseSnapshot
        {
            get { return _createDatabaseSnapshot ?? (_createDatabaseSnapshot = new RelayCommand(CreateDatabaseSnapshot_Execute, CreateDatabaseSnapshot_CanExecute)); }
        }
        #endregion


        #endregion
    }
}
