/*
 * Turns the restore dialog's choices into backend tasks and provides small helpers for dialog
 * forms. Both AddNewRestoreTask overloads read restoreDatabaseDialogViewModel and the selected
 * server configuration. They fill a task with the expanded name and description, notification,
 * temp path and target location, then queue it through a new BackendClient. The first overload
 * also sends .inbak files to a version-independent restore task. The static helpers keep
 * shrink-mode help text and the shrink-log checkbox in step, strip a base path from a detached
 * database's paths, and enable a filename box from a checkbox.
 */
using System.Collections.Generic;
using System.IO;
using System.Management;
using ZENSANIA.DatabaseManager.Commands;
using ZENSANIA.DatabaseManager.Contracts;
using ZENSANIA.DatabaseManager.Contracts.Model;
using ZENSANIA.DatabaseManager.Contracts.Model.Email;
using ZENSANIA.DatabaseManager.Contracts.Model.Tasks;
using ZENSANIA.DatabaseManager.Dialogs.Controls;
using ZENSANIA.DatabaseManager.Dialogs.Model;
using ZENSANIA.DatabaseManager.Dialogs.Showing;
using ZENSANIA.DatabaseManager.Helper;
using ZENSANIA.DatabaseManager.Helper.Translation;
using ZENSANIA.DatabaseManager.Mvvm;
using ZENSANIA.DatabaseManager.SqlServerClient;
using ZENSANIA.DatabaseManager.ViewModel.Dialog;

namespace ZENSANIA.DatabaseManager.ViewModel.Ribbon;

public partial class MainRibbonPageViewModel : ViewModelBase
{
    /// <summary>
    /// Queues one restore for managedFile. selectedBackupFile is used only through its
    /// IsNetworkPath flag in the copy-to-temp decision.
    /// </summary>
    private void AddNewRestoreTask(DestinationPath selectedBackupFile, ManagedFile managedFile)
    {
        DestinationPath backupFile = new DestinationPath(managedFile.GetCompletePath());

        // When the file belongs to a configured destination path, that path's Windows username,
        // password and network flag are copied onto backupFile. Without an id, backupFile keeps
        // whatever a new DestinationPath holds.
        if (managedFile.DestinationpathId != null)
        {
            DestinationPath foundRestoreTask = _locator.ServersGrid.SelectedConfiguration.GetDestinationPathById(managedFile.DestinationpathId);

            backupFile.WindowsUsername = foundRestoreTask.WindowsUsername;
            backupFile.WindowsPassword = foundRestoreTask.WindowsPassword;
            backupFile.IsNetworkPath = foundRestoreTask.IsNetworkPath;
        }

        // The target server comes from the dialog, whereas the backend address comes from the
        // server configuration.
        SQLServerConnection selectedSqlServer = restoreDatabaseDialogViewModel.SelectedSqlServer;

        // Extension is compared with ==, which is case-sensitive, so only the exact lowercase
        // .inbak takes this branch. Every other file becomes a RestoreDatabaseTask further down.
        if (managedFile.Extension == ".inbak")
        {
            // The placeholder [BackupFileName] in the dialog's name and description is replaced by
            // the file name; for example, Restore_[BackupFileName] with file Sales gives
            // Restore_Sales. UserName is the current Windows identity, and the task starts as
            // Queued.
            SqlVersionindependentRestoreTask inbakTask = new SqlVersionindependentRestoreTask
            {
                ServerSetting      = selectedSqlServer,
                DatabaseName       = restoreDatabaseDialogViewModel.DatabaseNameOnServer.Replace("[BackupFileName]", managedFile.FileName),
                TaskDescription    = restoreDatabaseDialogViewModel.TaskDescription.Replace("[BackupFileName]", managedFile.FileName),
                OverwriteExisting  = restoreDatabaseDialogViewModel.OverwriteExistingDatabase,
                NotificationType   = restoreDatabaseDialogViewModel.SelectedNotificationType,
                CreateUser         = restoreDatabaseDialogViewModel.ZensaniaUserCreationType,
                CreatingTime       = DateTime.Now,
                TaskType           = TaskType.SqlVersionindependentRestore,
                TempPath           = _locator.ServersGrid.SelectedConfiguration.TemPath,
                UserName           = System.Security.Principal.WindowsIdentity.GetCurrent()?.Name,
                TaskState          = TaskState.Queued,
            };

            NotificationType selectedNotificationType = restoreDatabaseDialogViewModel.SelectedNotificationType;

            // E-mail settings are attached only for the Email notification type; any other type
            // leaves SendEmailSettings null.
            inbakTask.SendEmailSettings = selectedNotificationType.Equals(NotificationType.Email)
                ? new SendEmailSettings
                  {
                      EmailServerSetting = _locator.ServersGrid.SelectedConfiguration.EmailServerSetting,
                      EmailAdresses      = restoreDatabaseDialogViewModel.EmailAdresses,
                  }
                : null;

            inbakTask.BackupFile = backupFile;

            // A preset exclude setting wins. Otherwise a non-blank ExcludeString builds a new
            // BackupTableExcludeSettings with its string type, and a blank one leaves
            // ExcludeSettings null.
            inbakTask.ExcludeSettings = restoreDatabaseDialogViewModel.SelectedExcludeSettings ?? (string.IsNullOrWhiteSpace(restoreDatabaseDialogViewModel.ExcludeString)
                ? null
                : new BackupTableExcludeSettings
                  {
                      ExcludeString = restoreDatabaseDialogViewModel.ExcludeString,
                      StringType    = restoreDatabaseDialogViewModel.ExcludeStringType,
                  });

            // restoreTask refers to the same object as inbakTask, so values set through either
            // name end up in the one queued task.
            SqlVersionindependentRestoreTask restoreTask = inbakTask;

            // Only the first matching target applies: first the custom folder, then the network
            // location, then the chosen drive's Datenbanken folder for a non-local server. For
            // example, D:\ gives D:\Datenbanken. When none of these is set, neither path property
            // is assigned.
            if (!string.IsNullOrWhiteSpace(restoreDatabaseDialogViewModel.CustomFolderToRestoreDatabase))
            {
                restoreTask.PathToDiffrentDatabaseLocation = restoreDatabaseDialogViewModel.CustomFolderToRestoreDatabase;
            }
            else if (restoreDatabaseDialogViewModel.SelectedNetworkLocation != null)
            {
                restoreTask.PathToDiffrentDatabaseLocation = restoreDatabaseDialogViewModel.SelectedNetworkLocation.Path;
            }
            else if (!restoreDatabaseDialogViewModel.ServerIsLocal && restoreDatabaseDialogViewModel.SelectedDriveToRestore != null)
            {
                restoreTask.PathToDifferentDrive = Path.Combine(restoreDatabaseDialogViewModel.SelectedDriveToRestore.Driveletter, "Datenbanken");
            }

            BackendClient backendClient = new BackendClient(_locator.ServersGrid.SelectedConfiguration.ServerAdress, _locator.ServersGrid.SelectedConfiguration.IsLocalHost);
            backendClient.AddRestoreTask(restoreTask);

            // Returning here keeps an .inbak file from also being queued as a plain
            // RestoreDatabaseTask.
            return;
        }

        // True in two cases. The first is a local server with a UNC backup path, such as
        // \\nas\b\Sales.bak, while selectedBackupFile is not flagged as a network path. The second
        // is a non-local or missing server with a non-UNC path, such as C:\b\Sales.bak, while the
        // configured TemPath is a network path. FullFilePath is parsed with new Uri, which throws
        // UriFormatException for a relative path.
        bool copyToTemp = (selectedSqlServer?.IsLocalHost() == true
                           && new Uri(managedFile.FullFilePath).IsUnc
                           && !selectedBackupFile.IsNetworkPath) || (selectedSqlServer?.IsLocalHost() != true && !new Uri(managedFile.FullFilePath).IsUnc && selectedConfiguration?.TemPath?.IsNetworkPath == true);

        // Unlike the .inbak task, this task carries CopyToTempFirst and the dialog's archive
        // password but no exclude settings.
        RestoreDatabaseTask newTask = new RestoreDatabaseTask
        {
            CopyToTempFirst             = copyToTemp,
            ServerSetting               = selectedSqlServer,
            DatabaseName                = restoreDatabaseDialogViewModel.DatabaseNameOnServer.Replace("[BackupFileName]", managedFile.FileName),
            TaskDescription             = restoreDatabaseDialogViewModel.TaskDescription.Replace("[BackupFileName]", managedFile.FileName),
            ArchivePassword             = restoreDatabaseDialogViewModel.Password,
            CreateUser                  = restoreDatabaseDialogViewModel.ZensaniaUserCreationType,
            OverwriteExisting           = restoreDatabaseDialogViewModel.OverwriteExistingDatabase,
            NotificationType            = restoreDatabaseDialogViewModel.SelectedNotificationType,
            CreatingTime                = DateTime.Now,
            TaskType                    = TaskType.RestoreDatabase,
            TempPath                    = _locator.ServersGrid.SelectedConfiguration.TemPath,
            UserName                    = System.Security.Principal.WindowsIdentity.GetCurrent()?.Name,
            TaskState                   = TaskState.Queued,
        };

        NotificationType notificationType = restoreDatabaseDialogViewModel.SelectedNotificationType;

        newTask.SendEmailSettings = notificationType.Equals(NotificationType.Email)
            ? new SendEmailSettings
              {
                  EmailServerSetting = _locator.ServersGrid.SelectedConfiguration.EmailServerSetting,
                  EmailAdresses      = restoreDatabaseDialogViewModel.EmailAdresses,
              }
            : null;

        newTask.BackupFile = backupFile;

        // Uses the same target-location precedence as the .inbak branch.
        if (!string.IsNullOrWhiteSpace(restoreDatabaseDialogViewModel.CustomFolderToRestoreDatabase))
        {
            newTask.PathToDiffrentDatabaseLocation = restoreDatabaseDialogViewModel.CustomFolderToRestoreDatabase;
        }
        else if (restoreDatabaseDialogViewModel.SelectedNetworkLocation != null)
        {
            newTask.PathToDiffrentDatabaseLocation = restoreDatabaseDialogViewModel.SelectedNetworkLocation.Path;
        }
        else if (!restoreDatabaseDialogViewModel.ServerIsLocal && restoreDatabaseDialogViewModel.SelectedDriveToRestore != null)
        {
            newTask.PathToDifferentDrive = Path.Combine(restoreDatabaseDialogViewModel.SelectedDriveToRestore.Driveletter, "Datenbanken");
        }

        // A new BackendClient is created on each call from the configuration's server address and
        // IsLocalHost flag.
        BackendClient backendClient = new BackendClient(_locator.ServersGrid.SelectedConfiguration.ServerAdress, _locator.ServersGrid.SelectedConfiguration.IsLocalHost);
        backendClient.AddRestoreTask(newTask);
    }

    /// <summary>
    /// This variant takes the server and the path explicitly. filePath feeds only the copy-to-temp
    /// check, while the name, description and backup file still come from managedFile. It has no
    /// .inbak branch and copies no credentials.
    /// </summary>
    private void AddNewRestoreTask(SQLServerConnection selectedSqlServer, string filePath, ManagedFile managedFile)
    {
        RestoreDatabaseTask newTask = new RestoreDatabaseTask();

        // Same two cases as the first overload, except that a local server with a UNC filePath
        // always copies to temp. The ?? false makes a null server fail the first case.
        newTask.CopyToTempFirst = ((selectedSqlServer?.IsLocalHost() ?? false) && new Uri(filePath).IsUnc) ||
                                  (selectedSqlServer?.IsLocalHost() != true && !new Uri(filePath).IsUnc && _locator.ServersGrid.SelectedConfiguration?.TemPath?.IsNetworkPath == true);

        newTask.ServerSetting               = selectedSqlServer;
        newTask.DatabaseName                = restoreDatabaseDialogViewModel.DatabaseNameOnServer.Replace("[BackupFileName]", managedFile.FileName);
        newTask.TaskDescription             = restoreDatabaseDialogViewModel.TaskDescription.Replace("[BackupFileName]", managedFile.FileName);
        newTask.ArchivePassword             = restoreDatabaseDialogViewModel.Password;
        newTask.CreateUser                  = restoreDatabaseDialogViewModel.ZensaniaUserCreationType;
        newTask.OverwriteExisting           = restoreDatabaseDialogViewModel.OverwriteExistingDatabase;
        newTask.NotificationType            = restoreDatabaseDialogViewModel.SelectedNotificationType;
        newTask.CreatingTime                = DateTime.Now;
        newTask.TaskType                    = TaskType.RestoreDatabase;
        // Configuration reads here use ?., so a missing configuration yields a null TempPath and a
        // null e-mail server setting instead of throwing on these lines.
        newTask.TempPath                    = _locator.ServersGrid.SelectedConfiguration?.TemPath;
        newTask.UserName                    = System.Security.Principal.WindowsIdentity.GetCurrent()?.Name;
        newTask.TaskState                   = TaskState.Queued;

        NotificationType notificationType = restoreDatabaseDialogViewModel.SelectedNotificationType;

        newTask.SendEmailSettings = notificationType.Equals(NotificationType.Email)
            ? new SendEmailSettings
              {
                  EmailServerSetting = _locator.ServersGrid.SelectedConfiguration?.EmailServerSetting,
                  EmailAdresses      = restoreDatabaseDialogViewModel.EmailAdresses,
              }
            : null;

        // BackupFile is built from the path alone, so no Windows username, password or network
        // flag is set on it.
        newTask.BackupFile = new DestinationPath(managedFile.GetCompletePath());

        if (!string.IsNullOrWhiteSpace(restoreDatabaseDialogViewModel.CustomFolderToRestoreDatabase))
        {
            newTask.PathToDiffrentDatabaseLocation = restoreDatabaseDialogViewModel.CustomFolderToRestoreDatabase;
        }
        else if (restoreDatabaseDialogViewModel.SelectedNetworkLocation != null)
        {
            newTask.PathToDiffrentDatabaseLocation = restoreDatabaseDialogViewModel.SelectedNetworkLocation.Path;
        }
        else if (!restoreDatabaseDialogViewModel.ServerIsLocal && restoreDatabaseDialogViewModel.SelectedDriveToRestore != null)
        {
            newTask.PathToDifferentDrive = Path.Combine(restoreDatabaseDialogViewModel.SelectedDriveToRestore.Driveletter, "Datenbanken");
        }

        // A missing configuration gives a null server address, and IsLocalHost falls back to true.
        BackendClient backendClient = new BackendClient(_locator.ServersGrid.SelectedConfiguration?.ServerAdress, _locator.ServersGrid.SelectedConfiguration?.IsLocalHost ?? true);

        backendClient.AddRestoreTask(newTask);
    }

    private static void UpdateShrinkModeHelp(ComboboxFormElement shrinkModeElement, TextFormElement modeHelpElement, CheckBoxFormElement shrinkLog,
                                             string baseMessage, Dictionary<ShrinkDatabaseMode, string> modeDescriptions)
    {
        // A selection that is not a ShrinkDatabaseMode, including no selection, falls back to
        // default, which is the enum's zero value.
        ShrinkDatabaseMode selectedMode = shrinkModeElement.SelectedItem is ShrinkDatabaseMode mode ? mode : default;

        // Both the element's Text and its TextBlock are set, so the stored value and the visible
        // text stay the same.
        modeHelpElement.Text           = GetShrinkModeMessage(baseMessage, modeDescriptions, selectedMode);
        modeHelpElement.TextBlock.Text = modeHelpElement.Text;

        // Shrinking the log is allowed for every mode except NoShrink. NoShrink disables the
        // checkbox and clears both the control's IsChecked and the element's Checked, so no
        // earlier tick survives.
        bool shrinkLogAllowed = selectedMode != ShrinkDatabaseMode.NoShrink;

        shrinkLog.CheckEdit.IsEnabled = shrinkLogAllowed;

        if (!shrinkLogAllowed)
        {
            shrinkLog.CheckEdit.IsChecked = false;
            shrinkLog.Checked             = false;
        }
    }

    /// <summary>
    /// Joins the base message and the mode's description with one blank line between them. The
    /// indexer throws KeyNotFoundException when the mode has no entry.
    /// </summary>
    private static string GetShrinkModeMessage(string baseMessage, Dictionary<ShrinkDatabaseMode, string> modeDescriptions, ShrinkDatabaseMode mode)
    {
        return baseMessage + "\n\n" + modeDescriptions[mode];
    }

    /// <summary>
    /// Removes every occurrence of the base path text from DirectoryPath, from each file's
    /// RelativePath and from the log file's RelativePath. For example, base E:\Data turns
    /// E:\Data\Sales into \Sales.
    /// </summary>
    private static void RemoveBasePath(DetachedDatabase database, TextBoxFormElement basePathBox)
    {
        // string.Replace throws ArgumentException for an empty old value, so a null or empty base
        // path has to return before any replacement.
        if (string.IsNullOrEmpty(basePathBox.Text))
        {
            return;
        }
        database.DirectoryPath = database.DirectoryPath.Replace(basePathBox.Text, string.Empty);
        // A null Files list is skipped, but LogFile is dereferenced and must be set.
        database.Files?.ForEach(file => file.RelativePath = file.RelativePath?.Replace(basePathBox.Text, string.Empty));
        database.LogFile.RelativePath = database.LogFile.RelativePath?.Replace(basePathBox.Text, string.Empty);
    }

    /// <summary>
    /// sender must be a CheckEdit or null; any other type makes the cast throw
    /// InvalidCastException.
    /// </summary>
    private static void UpdateFilenameEnabled(object sender, TextBoxFormElement filename)
    {
        CheckEdit checkEdit = (CheckEdit)sender;

        // The filename box is disabled when the box is unchecked, indeterminate (null), or sender
        // is null.
        filename.TextEdit.IsEnabled = checkEdit?.IsChecked ?? false;
    }
}
