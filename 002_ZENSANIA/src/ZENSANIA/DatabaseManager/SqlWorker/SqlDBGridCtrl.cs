/*
 * Lets the grid control pick the database behind the selected backup row and check whether a
 * database is busy. GetSelectedDatabase matches the row against DatabaseInfo_List and returns the
 * match only after the CheckDatabase dialog is confirmed. CheckIfDatabaseIsInUse queries the
 * server through a prefixed stored procedure. A busy database is either blocked with a message
 * box, returning true, or copied to the temp path and queued for restore under a new name,
 * returning false.
 */
using System.Data;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using DrivetoDriveControl;
using ZENSANIA.DatabaseManager.Contracts.Model;
using ZENSANIA.DatabaseManager.Contracts.Model.Tasks;
using ZENSANIA.DatabaseManager.Dialogs.Model;
using ZENSANIA.DatabaseManager.Dialogs.Model.MessageBoxFormElements;
using ZENSANIA.DatabaseManager.Dialogs.Showing;
using ZENSANIA.DatabaseManager.Helper;
using ZENSANIA.DatabaseManager.Helper.Translation;
using ZENSANIA.DatabaseManager.Messages;
using ZENSANIA.DatabaseManager.SqlServerClient;
using Wpf.Ui.Extensions;

namespace ZENSANIA.DatabaseManager.SqlWorker;

public partial class SqlDBGridCtrl
{
    private async Task<DatabaseInfo> GetSelectedDatabase()
    {
        DataRowView      selectedItem = BackuptablesGrid.SelectedItem;
        // The match is an exact string comparison on Database_Name. If nothing matches,
        // databaseInfo is null and the dialog is still built with it.
        DatabaseInfo databaseInfo = DatabaseInfo_List.FirstOrDefault(x => x.Database_Name == selectedItem["Database_Name"] as string);
        var          checkDatabaseVm  = new CheckDatabase(databaseInfo);

        Dialogs.Model.Page      content = checkDatabaseVm.BuildContent();
        // Without a ContentInfo section on the built page, nothing is shown and the method returns
        // null.
        Section<ContentInfo>? sectionInfo = content.FindSection<ContentInfo>();

        if (sectionInfo != null)
        {
            sectionInfo.ButtonBarAlignment = ButtonBarAlignment.Center;
            sectionInfo.AddButton<CancelButton>();
            sectionInfo.UpdateLayout();

            // The result is a nullable bool, and only true counts as confirmation. Both false and
            // null lead to a null return.
            if (await content.RootVisual.ShowModalDialogAsync(false) == true)
            {
                return databaseInfo;
            }

            return null;
        }

        return null;
    }

    private async Task<bool> CheckIfDatabaseIsInUse(DatabaseInfo? database)
    {
        if (database != null)
        {
            // The name is StoredProceduresPrefix followed by CheckDatabaseInUse; for example, the
            // prefix dm_ gives dm_CheckDatabaseInUse.
            string customSpName = $"{_locator.ServersGrid.SelectedConfiguration.StoredProceduresPrefix}CheckDatabaseInUse";
            if (database.IsDatabaseInUse(customSpName))
            {
                // Die Datenbank ist in Benutzung.
                if (_locator.ServersGrid.SelectedConfiguration.RestoreModeLocalBackup.IsOverrideExistingDatabase || String.IsNullOrWhiteSpace(_locator.ServersGrid.SelectedConfiguration.TemPath.Path))
                {
                    // Reached when IsOverrideExistingDatabase is set or TemPath.Path is blank. The
                    // copy in the else branch needs that temp path.
                    CustomMessageBox box = new MaintananceMessageBoxCreator().DatabaseInUseBox(TranslationSource);
                    box.BuildContent().RootVisual.ShowMessageBox(box);

                    // Mail goes out only if the user ticked the box. Its single recipient is the
                    // translated value of Restore-Email-Address.
                    if (box.IsSendEmailChecked)
                    {
                        SendMailMessageToServiceHandler handler = new SendMailMessageToServiceHandler();
                        handler.SendUserMessage(_locator.ServersGrid.SelectedConfiguration.EmailServerSetting, new[] { TranslationSource.Instance["Restore-Email-Address"] });
                    }

                    return true;
                }
                else
                {
                    // Die Datenbank in den temp Ordner kopieren.
                    string newDatabaseName           = $"{database.Database_Name}_TempDB";
                    // For a database named Sales, the copy is restored as Sales_TempDB from
                    // TempDB.bak directly inside TemPath.Path.
                    var    tempDatabaseDestinationPath = new DestinationPath(Path.Combine(_locator.ServersGrid.SelectedConfiguration.TemPath.Path));

                    RestoreDatabaseTask restoreTask = new RestoreDatabaseTask
                    {
                        ServerSetting   = database.SqlServerConnection,
                        DatabaseName    = newDatabaseName,
                        TaskDescription = $"Temporäre Kopie der Datenbank {database.Database_Name} für den Restore-Task",
                        BackupFile      = new DestinationPath(Path.Combine(tempDatabaseDestinationPath.Path, "TempDB.bak")),
                        TaskType        = TaskType.RestoreDatabase
                    };

                    BackendClient backendClient = new BackendClient(_locator.ServersGrid.SelectedConfiguration.ServerAdress, _locator.ServersGrid.SelectedConfiguration.IsLocalHost);
                    // The copy to TempDB.bak is requested before the restore task that reads that
                    // same file is queued.
                    backendClient.CopyDatabaseToDestination(database.SqlServerConnection, database.Database_Name, new DestinationPath(Path.Combine(tempDatabaseDestinationPath.Path, "TempDB.bak")));

                    backendClient.AddRestoreTask(restoreTask);
                }
            }
        }

        // Reached for a null database, for one not in use, and after queuing the temp copy.
        return false;
    }
}
