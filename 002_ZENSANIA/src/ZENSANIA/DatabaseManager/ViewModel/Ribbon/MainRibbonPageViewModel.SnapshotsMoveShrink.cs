/*
 * Turns ribbon actions on the selected SQL Server database into queued backend tasks: creating,
 * restoring, dropping and applying snapshots, moving a database to another server, and shrinking
 * one or more databases. Each execute handler reads the current selection from the shared _locator
 * grids and confirms options in a modal FormDialog, or in a messenger-opened dialog for moves. It
 * then builds a task stamped Queued with the current Windows user and the selected server
 * connection, and hands it to a new BackendClient for the selected server configuration. Each
 * command property creates its RelayCommand once and pairs it with a can-execute check that gates
 * on that same selection. The snapshot handlers resolve source and snapshot names through two
 * shared helpers, so the dialogs and tasks use the same names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using ZENSANIA.DatabaseManager.Contracts.Model;
using ZENSANIA.DatabaseManager.Contracts.Model.Tasks;
using ZENSANIA.DatabaseManager.Dialogs;
using ZENSANIA.DatabaseManager.Dialogs.Model;
using ZENSANIA.DatabaseManager.Helper;
using ZENSANIA.DatabaseManager.Model;
using ZENSANIA.DatabaseManager.Mvvm;
using ZENSANIA.DatabaseManager.View.Dialog;
using ZENSANIA.DatabaseManager.ViewModel.Dialog;

namespace ZENSANIA.DatabaseManager.ViewModel.Ribbon
{
    /// <summary>
    /// Represents the view model for the ribbon in the main application window.
    /// </summary>
    public partial class MainRibbonPageViewModel : ViewModelBase
    {
        /// <summary>
        /// Handles the database snapshot create command.
        /// </summary>
        private void CreateDatabaseSnapshot_Execute()
        {
            // The selection is read again when the command runs, so the null check below returns
            // silently if nothing is selected at that moment.
            SqlDatabase selectedDatabase = _locator.DatabasesGrid.SelectedSqlDatabase;

            if (selectedDatabase == null)
                return;

            // Rejects a snapshot as the source before any dialog opens; this repeats the
            // IsSnapshot test from CreateDatabaseSnapshot_CanExecute at execution time.
            if (selectedDatabase.IsSnapshot)
            {
                DialogHelper.ShowError("Snapshots cannot be used as the source for new snapshots. Select the source database instead.");
                return;
            }

            // The help text names the source database, and the width constants are shared with the
            // other snapshot dialogs so they all lay out alike.
            FormDialog messageBox = new FormDialog("Create Database Snapshot", BuildCreateSnapshotHelpText(selectedDatabase.Name))
            {
                DescriptionWidth = 150,
                LabelHorizontalAlignment = System.Windows.TextAlignment.Left,
                OverwriteWidth = SnapshotDialogWidth
            };

            // The returned element is read only after OK; blank or whitespace text makes
            // BuildSnapshotDatabaseName fall back to a timestamp suffix.
            var snapshotNameElement = messageBox.AddTextbox("Custom name (optional)", string.Empty, "Optional suffix appended after the source database name and _snap_. Leave empty to use the current timestamp.", width: SnapshotDialogValueWidth);
            // Defaults to checked; Checked is nullable and is later read with ?? false, so an
            // indeterminate state counts as unchecked.
            var killConnectionsElement = messageBox.AddCheckbox("Kill open connections", true, "Terminates active sessions before creating the snapshot so SQL Server can complete the operation without blocked metadata access.");

            // Any result other than OK, including closing the window, leaves the method without
            // queuing a task.
            if (messageBox.ShowDialog(System.Windows.MessageBoxButton.OKCancel) != System.Windows.MessageBoxResult.OK)
                return;

            // Example: source Sales with custom text " v2 " gives Sales_snap_v2; blank text gives
            // Sales_snap_ followed by the local time in yyyyMMdd_HHmmss form.
            string snapshotDatabaseName = BuildSnapshotDatabaseName(selectedDatabase.Name, snapshotNameElement.Text);

            // DatabaseName carries the source database while SnapshotDatabaseName carries the new
            // snapshot, so the backend receives both names separately.
            CreateSnapshotTask task = new CreateSnapshotTask
            {
                CreatingTime = DateTime.Now,
                DatabaseName = selectedDatabase.Name,
                KillOpenConnections = killConnectionsElement.Checked ?? false,
                TaskState = TaskState.Queued,
                TaskType = TaskType.CreateSnapshot,
                NotificationType = NotificationType.None,
                ServerSetting = _locator.SqlServersGrid.SelectedSqlConnection,
                SnapshotDatabaseName = snapshotDatabaseName,
                TaskDescription = $"Creating snapshot {snapshotDatabaseName} for {selectedDatabase.Name}",
                TempPath = _locator.ServersGrid.SelectedConfiguration?.TemPath,
                UserName = WindowsIdentity.GetCurrent()?.Name
            };

            // A fresh client is built per command from the selected configuration's address and
            // local-host flag; the task is queued on that backend rather than run here.
            BackendClient backendClient = new BackendClient(_locator.ServersGrid.SelectedConfiguration.ServerAdress, _locator.ServersGrid.SelectedConfiguration.IsLocalHost);
            backendClient.AddCreateSnapshotTask(task);
        }

        /// <summary>
        /// Determines whether a snapshot can be created for the selected database.
        /// </summary>
        private bool CreateDatabaseSnapshot_CanExecute()
        {
            // Short-circuit order matters: SnapshotDatabaseTask_CanExecute proves
            // SelectedSqlDatabase is non-null before IsSnapshot is read, so the command is
            // disabled for snapshot rows.
            return SnapshotDatabaseTask_CanExecute() && !_locator.DatabasesGrid.SelectedSqlDatabase.IsSnapshot;
        }

        public RelayCommand RestoreDatabaseSnapshot
        {
            get
            {
                // Built on first access and cached in the backing field; enabled only when all
                // selections exist and the selected row is a snapshot.
                return _restoreDatabaseSnapshot ?? (_restoreDatabaseSnapshot = new RelayCommand(RestoreDatabaseSnapshot_Execute, SnapshotDatabaseAction_CanExecute));
            }
        }

        /// <summary>
        /// Handles restoring the selected source database from a snapshot.
        /// </summary>
        private void RestoreDatabaseSnapshot_Execute()
        {
            SqlDatabase selectedDatabase = _locator.DatabasesGrid.SelectedSqlDatabase;

            if (selectedDatabase == null)
                return;

            // For a snapshot row this is its SourceDatabaseName, or the row's own name when that
            // is blank; for a regular database it is the row's own name.
            string sourceDatabaseName = GetSnapshotSourceDatabaseName(selectedDatabase);
            // Holds the row's name only for a snapshot and is empty otherwise, which the
            // whitespace check after the dialog relies on.
            string snapshotDatabaseName = GetSnapshotDatabaseName(selectedDatabase);

            FormDialog messageBox = new FormDialog("Restore Database Snapshot", BuildRestoreSnapshotHelpText(sourceDatabaseName, snapshotDatabaseName))
            {
                DescriptionWidth = 150,
                LabelHorizontalAlignment = System.Windows.TextAlignment.Left,
                OverwriteWidth = SnapshotDialogWidth
            };

            messageBox.AddText("Source database", sourceDatabaseName, width: SnapshotDialogValueWidth);
            messageBox.AddText("Snapshot database", snapshotDatabaseName, width: SnapshotDialogValueWidth);
            var killConnectionsElement = messageBox.AddCheckbox("Kill open connections", true, "Terminates active sessions before restore. Restore switches the database to single-user mode and rolls back open transactions.");

            if (messageBox.ShowDialog(System.Windows.MessageBoxButton.OKCancel) != System.Windows.MessageBoxResult.OK)
                return;

            // Checked after the dialog closes, so an empty snapshot name lets the dialog appear
            // but queues nothing.
            if (string.IsNullOrWhiteSpace(sourceDatabaseName) || string.IsNullOrWhiteSpace(snapshotDatabaseName))
                return;

            // DatabaseName is the source to roll back; the snapshot it returns to is passed in
            // SnapshotDatabaseName.
            RestoreSnapshotTask task = new RestoreSnapshotTask
            {
                CreatingTime = DateTime.Now,
                DatabaseName = sourceDatabaseName,
                KillOpenConnections = killConnectionsElement.Checked ?? false,
                TaskState = TaskState.Queued,
                TaskType = TaskType.RestoreSnapshot,
                NotificationType = NotificationType.None,
                ServerSetting = _locator.SqlServersGrid.SelectedSqlConnection,
                SnapshotDatabaseName = snapshotDatabaseName,
                TaskDescription = $"Restoring {sourceDatabaseName} from snapshot {snapshotDatabaseName}",
                TempPath = _locator.ServersGrid.SelectedConfiguration?.TemPath,
                UserName = WindowsIdentity.GetCurrent()?.Name
            };

            BackendClient backendClient = new BackendClient(_locator.ServersGrid.SelectedConfiguration.ServerAdress, _locator.ServersGrid.SelectedConfiguration.IsLocalHost);
            backendClient.AddRestoreSnapshotTask(task);
        }

        public RelayCommand DropDatabaseSnapshot
        {
            get
            {
                // Same lazy creation and snapshot-only enablement as RestoreDatabaseSnapshot.
                return _dropDatabaseSnapshot ?? (_dropDatabaseSnapshot = new RelayCommand(DropDatabaseSnapshot_Execute, SnapshotDatabaseAction_CanExecute));
            }
        }

        /// <summary>
        /// Handles dropping the selected snapshot database.
        /// </summary>
        private void DropDatabaseSnapshot_Execute()
        {
            SqlDatabase selectedDatabase = _locator.DatabasesGrid.SelectedSqlDatabase;

            if (selectedDatabase == null)
                return;

            string sourceDatabaseName = GetSnapshotSourceDatabaseName(selectedDatabase);
            string snapshotDatabaseName = GetSnapshotDatabaseName(selectedDatabase);

            FormDialog messageBox = new FormDialog("Drop Database Snapshot", BuildDropSnapshotHelpText(sourceDatabaseName, snapshotDatabaseName))
            {
                DescriptionWidth = 150,
                LabelHorizontalAlignment = System.Windows.TextAlignment.Left,
                OverwriteWidth = SnapshotDialogWidth
            };

            messageBox.AddText("Source database", sourceDatabaseName, width: SnapshotDialogValueWidth);
            messageBox.AddText("Snapshot database", snapshotDatabaseName, width: SnapshotDialogValueWidth);
            var killConnectionsElement = messageBox.AddCheckbox("Kill open connections", true, "Terminates active sessions that could block dropping the snapshot database.");

            if (messageBox.ShowDialog(System.Windows.MessageBoxButton.OKCancel) != System.Windows.MessageBoxResult.OK)
                return;

            // Only the source name is tested here; the snapshot name goes to the task as it was
            // resolved before the dialog.
            if (string.IsNullOrWhiteSpace(sourceDatabaseName))
                return;

            // DatabaseName is the snapshot's source, while SnapshotDatabaseName identifies the
            // database to drop.
            DropSnapshotTask task = new DropSnapshotTask
            {
                CreatingTime = DateTime.Now,
                DatabaseName = sourceDatabaseName,
                KillOpenConnections = killConnectionsElement.Checked ?? false,
                TaskState = TaskState.Queued,
                TaskType = TaskType.DropSnapshot,
                NotificationType = NotificationType.None,
                ServerSetting = _locator.SqlServersGrid.SelectedSqlConnection,
                SnapshotDatabaseName = snapshotDatabaseName,
                TaskDescription = $"Dropping snapshot {snapshotDatabaseName}",
                TempPath = _locator.ServersGrid.SelectedConfiguration?.TemPath,
                UserName = WindowsIdentity.GetCurrent()?.Name
            };

            BackendClient backendClient = new BackendClient(_locator.ServersGrid.SelectedConfiguration.ServerAdress, _locator.ServersGrid.SelectedConfiguration.IsLocalHost);
            backendClient.AddDropSnapshotTask(task);
        }

        public RelayCommand ApplyDatabaseSnapshot
        {
            get
            {
                // Same lazy creation and snapshot-only enablement as the restore and drop
                // commands.
                return _applyDatabaseSnapshot ?? (_applyDatabaseSnapshot = new RelayCommand(ApplyDatabaseSnapshot_Execute, SnapshotDatabaseAction_CanExecute));
            }
        }

        /// <summary>
        /// Handles applying pending changes for the selected source database by removing all snapshots.
        /// </summary>
        private void ApplyDatabaseSnapshot_Execute()
        {
            SqlDatabase selectedDatabase = _locator.DatabasesGrid.SelectedSqlDatabase;

            if (selectedDatabase == null)
                return;

            // Only the source name is resolved, because applying works on every snapshot of that
            // source rather than on the selected one.
            string sourceDatabaseName = GetSnapshotSourceDatabaseName(selectedDatabase);

            FormDialog messageBox = new FormDialog("Apply Snapshot Changes", BuildApplySnapshotHelpText(sourceDatabaseName))
            {
                DescriptionWidth = 150,
                LabelHorizontalAlignment = System.Windows.TextAlignment.Left,
                OverwriteWidth = SnapshotDialogWidth
            };

            messageBox.AddText("Source database", sourceDatabaseName, width: SnapshotDialogValueWidth);
            var killConnectionsElement = messageBox.AddCheckbox("Kill open connections", true, "Terminates active sessions that could block dropping the source database snapshots.");

            if (messageBox.ShowDialog(System.Windows.MessageBoxButton.OKCancel) != System.Windows.MessageBoxResult.OK)
                return;

            if (string.IsNullOrWhiteSpace(sourceDatabaseName))
                return;

            // No SnapshotDatabaseName is set; the task names just the source, whose snapshots are
            // all to be removed.
            ApplySnapshotTask task = new ApplySnapshotTask
            {
                CreatingTime = DateTime.Now,
                DatabaseName = sourceDatabaseName,
                KillOpenConnections = killConnectionsElement.Checked ?? false,
                TaskState = TaskState.Queued,
                TaskType = TaskType.ApplySnapshot,
                NotificationType = NotificationType.None,
                ServerSetting = _locator.SqlServersGrid.SelectedSqlConnection,
                TaskDescription = $"Applying current changes for {sourceDatabaseName} by dropping all snapshots",
                TempPath = _locator.ServersGrid.SelectedConfiguration?.TemPath,
                UserName = WindowsIdentity.GetCurrent()?.Name
            };

            BackendClient backendClient = new BackendClient(_locator.ServersGrid.SelectedConfiguration.ServerAdress, _locator.ServersGrid.SelectedConfiguration.IsLocalHost);
            backendClient.AddApplySnapshotTask(task);
        }

        public RelayCommand MoveDatabaseToServer
        {
            get
            {
                // Enabled with a server connection and a database selected; it does not test
                // SelectedConfiguration, which the execute handler reads.
                return _moveDatabaseToServer ?? (_moveDatabaseToServer = new RelayCommand(MoveDatabaseToServer_Execute, () => _locator.SqlServersGrid.SelectedSqlConnection != null && _locator.DatabasesGrid.SelectedSqlDatabase != null));
            }
        }

        /// <summary>
        /// Handles the move database to server command.
        /// </summary>
        private void MoveDatabaseToServer_Execute()
        {
            DestinationPath destinationPath = _locator.ServersGrid.SelectedConfiguration?.TemPath;

            // The != true comparison makes a missing configuration, a missing temp path and a
            // non-network path all take the error branch.
            if (destinationPath?.IsNetworkPath != true)
            {
                DialogHelper.ShowError("Moving databases is only possible with a configured network temp path!");
                return;
            }

            // The task is built before the dialog so the dialog view model can fill it in, and
            // this same instance is queued afterwards.
            MoveDatabaseToServerTask task = new MoveDatabaseToServerTask(_locator.DatabasesGrid.SelectedSqlDatabase, destinationPath, _locator.SqlServersGrid.SelectedSqlConnection);
            // The list of target connections drops the currently selected one, so the dialog
            // cannot offer the source server as its own destination.
            MoveDatabaseToServerDialogViewModel oModel = new MoveDatabaseToServerDialogViewModel(task, _locator.SqlServersGrid.SqlConnections.Except(new[] { _locator.SqlServersGrid.SelectedSqlConnection }).ToList());
            OpenDialog oOpenDialog = new OpenDialog(typeof(MoveDatabaseToServerDialog), oModel);
            // DialogResult is read right after Send returns, so the task is queued only if the
            // dialog's result is true at that point.
            MessengerInstance.Send(oOpenDialog);

            if (oOpenDialog.DialogResult == true)
            {
                BackendClient backendClient = new BackendClient(_locator.ServersGrid.SelectedConfiguration.ServerAdress, _locator.ServersGrid.SelectedConfiguration.IsLocalHost);
                backendClient.AddMoveDatabaseToServerTask(task);
            }
        }

        public RelayCommand ShrinkDatabase
        {
            get
            {
                return _shrinkDatabase ?? (_shrinkDatabase = new RelayCommand(ShrinkDatabase_Execute, ShrinkDatabase_CanExecute));
            }
        }

        /// <summary>
        /// Handles the shrink database command.
        /// Opens a dialog where the user can choose whether to shrink data and/or log files and how aggressively the files should be shrunk.
        /// </summary>
        private void ShrinkDatabase_Execute()
        {
            // Covers the multi-selection; one ShrinkDatabaseTask is queued for each selected
            // database, all sharing the same dialog choices.
            var databases = _locator.DatabasesGrid.SelectedSqlDatabases;
            // Database names joined by newlines form the Targets list in the dialog body.
            String selectedDatabases = String.Join("\n", databases.Select(x => x.Name));
            String baseMessage = "Shrinking reclaims unused space from data or log files but can fragment indexes. Use it only after significant cleanups and plan index maintenance afterwards.";

            // Help sentences keyed by mode; the number in each text is the label shown with that
            // mode.
            Dictionary<ShrinkDatabaseMode, String> modeDescriptions = new()
            {
                { ShrinkDatabaseMode.Default, "Default (0): Moves allocated pages forward and then truncates trailing free space, mirroring the default DBCC SHRINK behaviour." },
                { ShrinkDatabaseMode.NoTruncate, "NoTruncate (1): Reorganises pages without releasing free space to the OS. Equivalent to NOTRUNCATE and only applies to data files." },
                { ShrinkDatabaseMode.TruncateOnly, "TruncateOnly (2): Releases free space at the end of the file without moving pages. For logs this removes inactive VLFs; for data files it trims trailing free space only." },
                { ShrinkDatabaseMode.EmptyFile, "EmptyFile (3): Moves data to other files in the filegroup so the selected file becomes empty. Only works for secondary data files and is not supported for log files." }
            };

            // Local function that captures baseMessage and modeDescriptions; a mode with no entry
            // gets only the base message, and a known one gets it plus a blank line and its
            // description.
            String GetShrinkModeHelpText(ShrinkDatabaseMode shrinkMode)
            {
                return modeDescriptions.TryGetValue(shrinkMode, out String description)
                    ? $"{baseMessage}\n\n{description}"
                    : baseMessage;
            }

            FormDialog messageBox = new FormDialog("Shrink Database(s)", $"Targets:\n\n{selectedDatabases}")
            {
                LabelHorizontalAlignment = System.Windows.TextAlignment.Left,
                OverwriteWidth = 650,
            };

            var shrinkDataElement = messageBox.AddCheckbox("Shrink data files", true);
            var shrinkLogElement = messageBox.AddCheckbox("Shrink log files", true);
            // Starts on Default, which matches the help text placed below it.
            var modeElement = messageBox.AddEnumCombobox<ShrinkDatabaseMode>("Shrink mode", ShrinkDatabaseMode.Default, width: 180);
            // Free text with default 10; it is validated only after OK is pressed.
            var targetFreeSpaceElement = messageBox.AddTextbox("Free space after shrink (%)", "10", "Value between 1 and 99");
            var modeHelpElement = messageBox.AddText(null, GetShrinkModeHelpText(ShrinkDatabaseMode.Default), width: 360);
            // The top margin separates the help text from the input rows above it.
            modeHelpElement.TextBlock.Margin = new System.Windows.Thickness(0, 8, 0, 0);

            // Rewrites the help text on every combo change; a selection that is not a
            // ShrinkDatabaseMode falls back to the Default description.
            modeElement.ComboBoxEdit.EditValueChanged += (_, _) =>
            {
                modeHelpElement.NewValue = modeElement.SelectedItem is ShrinkDatabaseMode mode
                    ? GetShrinkModeHelpText(mode)
                    : GetShrinkModeHelpText(ShrinkDatabaseMode.Default);
            };

            if (messageBox.ShowDialog(System.Windows.MessageBoxButton.OKCancel) != System.Windows.MessageBoxResult.OK)
                return;

            bool shrinkData = shrinkDataElement.Checked ?? false;
            bool shrinkLog = shrinkLogElement.Checked ?? false;
            // Uses the same fallback as the help handler, so a non-enum selection is treated as
            // Default.
            ShrinkDatabaseMode mode = modeElement.SelectedItem is ShrinkDatabaseMode selectedMode
                ? selectedMode
                : ShrinkDatabaseMode.Default;

            // Validation runs after the dialog has closed, so an error discards the entered
            // choices and the command must be started again.
            if (!shrinkData && !shrinkLog)
            {
                DialogHelper.ShowError("Select at least one file type to shrink.");
                return;
            }

            // Example: 10 passes; 0, 100, 12.5, abc or blank fail TryParse or the 1 to 99 range
            // and show the error.
            if (!int.TryParse(targetFreeSpaceElement.Text, out int freeSpacePercent) || freeSpacePercent < 1 || freeSpacePercent > 99)
            {
                DialogHelper.ShowError("Free space percentage must be a number between 1 and 99.");
                return;
            }

            // One client serves every task in the loop below.
            BackendClient backendClient = new BackendClient(_locator.ServersGrid.SelectedConfiguration.ServerAdress, _locator.ServersGrid.SelectedConfiguration.IsLocalHost);
            foreach (var database in databases)
            {
                ShrinkDatabaseTask task = new ShrinkDatabaseTask
                {
                    CreatingTime = DateTime.Now,
                    DatabaseName = database.Name,
                    TaskState = TaskState.Queued,
                    ServerSetting = _locator.SqlServersGrid.SelectedSqlConnection,
                    UserName = WindowsIdentity.GetCurrent().Name,
                    ShrinkDataFiles = shrinkData,
                    ShrinkLogFiles = shrinkLog,
                    TargetFreeSpacePercent = freeSpacePercent,
                    ShrinkMode = mode,
                    NotificationType = NotificationType.None
                };

                // Builds the readable file-type part of the description from the two flags.
                List<string> typeParts = new List<string>();
                if (shrinkData) typeParts.Add("data");
                if (shrinkLog) typeParts.Add("log");
                // Both flags give data and log; only the log flag gives log.
                string typeDescription = string.Join(" and ", typeParts);

                // Example: Shrink data and log file(s) using Default for database Sales, with the
                // mode shown by its enum name.
                task.TaskDescription = $"Shrink {typeDescription} file(s) using {mode} for database {database.Name}";

                backendClient.AddShrinkDatabaseTask(task);
            }
        }

        /// <summary>
        /// Determines whether the shrink command can execute.
        /// </summary>
        private bool ShrinkDatabase_CanExecute()
        {
            // Needs a selected database that the grid marks as a regular database, and a server
            // configuration, which ShrinkDatabase_Execute uses to build its BackendClient.
            return _locator.DatabasesGrid.SelectedSqlDatabase != null && _locator.DatabasesGrid.SelectedDatabaseIsRegularDatabase
                && _locator.ServersGrid.SelectedConfiguration != null;
        }

        /// <summary>
        /// Builds the default snapshot name that is used when the user does not provide a custom name.
        /// </summary>
        private static string BuildSnapshotDatabaseName(string sourceDatabaseName, string customName)
        {
            // A custom name is trimmed; otherwise the suffix is the local time to the second, so
            // two unnamed snapshots of one source made in the same second get the same name.
            string suffix = string.IsNullOrWhiteSpace(customName) ? DateTime.Now.ToString("yyyyMMdd_HHmmss") : customName.Trim();
            return sourceDatabaseName + "_snap_" + suffix;
        }

        private static string BuildApplySnapshotHelpText(string sourceDatabaseName)
        {
            // The name is interpolated into fixed text shown in the apply dialog.
            return $"Applies the current state of {sourceDatabaseName} by removing all snapshots for this source database. This does not copy data from the snapshot back into the database. It confirms the current live database contents as the state to keep and removes the rollback points.";
        }

        /// <summary>
        /// Builds the inline help text for the create snapshot dialog.
        /// </summary>
        private static string BuildCreateSnapshotHelpText(string sourceDatabaseName)
        {
            // The source name is interpolated into fixed text shown above the create dialog's
            // inputs.
            return $"Creates a SQL Server database snapshot for {sourceDatabaseName}. The snapshot is a read-only rollback point for the source database. Changed pages are stored in sparse files beside the source database files. Use this before risky changes so the source database can be restored to this exact point later.";
        }

        /// <summary>
        /// Builds the inline help text for the drop snapshot dialog.
        /// </summary>
        private static string BuildDropSnapshotHelpText(string sourceDatabaseName, string snapshotDatabaseName)
        {
            // The text is fixed; the two name arguments are not inserted, and the dialog lists the
            // names in separate rows.
            return $"Drops the selected snapshot. Dropping a snapshot removes this rollback point and deletes its snapshot database metadata. The current source database remains unchanged, but this snapshot can no longer be used for restore.";
        }

        /// <summary>
        /// Builds the inline help text for the restore snapshot dialog.
        /// </summary>
        private static string BuildRestoreSnapshotHelpText(string sourceDatabaseName, string snapshotDatabaseName)
        {
            // The text is fixed; the source and snapshot names appear in the restore dialog's own
            // rows.
            return $"Restores the selected source database from the selected snapshot. This rolls the source database back to the exact state captured by the snapshot. All later changes are lost, and SQL Server requires exclusive access while the restore runs.";
        }

        /// <summary>
        /// Formats the snapshot size value for the read-only details dialog.
        /// </summary>
        private static string FormatSnapshotSize(double sizeInBytes)
        {
            // Zero or negative sizes are shown as Unknown rather than as 0 B.
            if (sizeInBytes <= 0)
                return "Unknown";

            string[] sizeUnits = { "B", "KB", "MB", "GB", "TB" };
            int sizeUnitIndex = 0;

            // Divides by 1024 until the value is below 1024 or the unit reaches TB; 1536 becomes
            // 1.5 KB, and very large values stay in TB, such as 5120 TB.
            while (sizeInBytes >= 1024 && sizeUnitIndex < sizeUnits.Length - 1)
            {
                sizeInBytes /= 1024d;
                sizeUnitIndex++;
            }

            // The 0.# format keeps at most one decimal and drops a trailing zero, so 2048 bytes
            // prints as 2 KB.
            return $"{sizeInBytes:0.#} {sizeUnits[sizeUnitIndex]}";
        }

        /// <summary>
        /// Gets the snapshot database name from the selected database.
        /// Returns an empty string when the selected database is not a snapshot.
        /// </summary>
        private static string GetSnapshotDatabaseName(SqlDatabase selectedDatabase)
        {
            // Empty rather than null, so callers can use IsNullOrWhiteSpace to detect a
            // non-snapshot selection.
            if (!selectedDatabase.IsSnapshot)
                return string.Empty;

            return selectedDatabase.Name;
        }

        /// <summary>
        /// Gets the source database name from the selected database.
        /// </summary>
        private static string GetSnapshotSourceDatabaseName(SqlDatabase selectedDatabase)
        {
            // Falls back to the row's own name for a regular database or a snapshot whose source
            // is blank, so a blank source name is never returned.
            if (!selectedDatabase.IsSnapshot || string.IsNullOrWhiteSpace(selectedDatabase.SourceDatabaseName))
                return selectedDatabase.Name;

            return selectedDatabase.SourceDatabaseName;
        }

        /// <summary>
        /// Shows read-only snapshot-specific details for the selected snapshot database.
        /// </summary>
        private static void ShowSnapshotDatabaseInfos(SqlDatabase snapshotDatabase)
        {
            // The dialog only shows values; no task is created from it.
            FormDialog messageBox = new FormDialog("Snapshot Details", "Shows the selected SQL Server database snapshot and the source database it belongs to. Only snapshot-specific metadata is displayed here.")
            {
                DescriptionWidth = 150,
                LabelHorizontalAlignment = System.Windows.TextAlignment.Left,
                OverwriteWidth = SnapshotDialogWidth
            };

            messageBox.AddText("Snapshot database", snapshotDatabase.Name, width: SnapshotDialogValueWidth);
            messageBox.AddText("Source database", GetSnapshotSourceDatabaseName(snapshotDatabase), width: SnapshotDialogValueWidth);
            // A default CreateDate counts as unknown; other dates use the g format, short date and
            // short time in the current culture.
            messageBox.AddText("Created", snapshotDatabase.CreateDate != default ? snapshotDatabase.CreateDate.ToString("g") : "Unknown", width: SnapshotDialogValueWidth);
            // Size is passed through FormatSnapshotSize, so zero or negative values read Unknown.
            messageBox.AddText("Size", FormatSnapshotSize(snapshotDatabase.Size), width: SnapshotDialogValueWidth);
            messageBox.AddText("Accessible", snapshotDatabase.IsAccessible ? "Yes" : "No", width: SnapshotDialogValueWidth);

            // The file path row is added only when a path is present, so the dialog has one fewer
            // row otherwise.
            if (!string.IsNullOrWhiteSpace(snapshotDatabase.PrimaryFilePath))
                messageBox.AddText("File path", snapshotDatabase.PrimaryFilePath, width: SnapshotDialogValueWidth);

            // Shown with only an OK button, and the result is not used.
            messageBox.ShowDialog(System.Windows.MessageBoxButton.OK);
        }

        /// <summary>
        /// Determines whether database snapshot tasks can execute.
        /// </summary>
        private bool SnapshotDatabaseTask_CanExecute()
        {
            // Requires the three selections the snapshot handlers read: the database, the SQL
            // connection placed in ServerSetting, and the configuration used for BackendClient.
            return _locator.DatabasesGrid.SelectedSqlDatabase != null
                && _locator.SqlServersGrid.SelectedSqlConnection != null
                && _locator.ServersGrid.SelectedConfiguration != null;
        }

        /// <summary>
        /// Determines whether snapshot restore or drop can execute.
        /// </summary>
        private bool SnapshotDatabaseAction_CanExecute()
        {
            // Short-circuit again guards the IsSnapshot read, so restore, drop and apply are
            // enabled only when all three selections exist and a snapshot row is selected.
            return SnapshotDatabaseTask_CanExecute()
                && _locator.DatabasesGrid.SelectedSqlDatabase.IsSnapshot;
        }
    }
}
