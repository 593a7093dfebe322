/*
 * Ribbon-level versions of the in-use check and the selected-database dialog, plus a test that a
 * backup file exists. CheckIfDatabaseIsInUse blocks a busy database with a message box, or copies
 * it and queues it for restore. It returns true only in the blocking case. GetSelectedDatabase
 * resolves the backup grid row against the SQL grid control's database list. It returns the match
 * only after the CheckDatabase dialog is confirmed.
 */
using System.Data;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using DrivetoDrive;
using ZENSANIA.DatabaseManager.Contracts.Model;
using ZENSANIA.DatabaseManager.Contracts.Model.Tasks;
using ZENSANIA.DatabaseManager.Dialogs.Model;
using ZENSANIA.DatabaseManager.Dialogs.Model.MessageBoxFormElements;
using ZENSANIA.DatabaseManager.Dialogs.Showing;
using ZENSANIA.DatabaseManager.Helper;
using ZENSANIA.DatabaseManager.Helper.Translation;
using ZENSANIA.DatabaseManager.Messages;
using Wpf.Ui.Extensions;
using MessageBox = DrivetoDrive.MessageBox;
using Page = DrivetoDrive.Page;

namespace ZENSANIA.DatabaseManager.ViewModel.Ribbon;

public partial class MainRibbonPageViewModel
{
    private async Task<bool> CheckIfDatabaseIsInUse(DatabaseInfo? database)
    {
        if (database != null)
        {
            // The prefix, the override flag and TemPath come from the selectedConfiguration field.
            // The e-mail server setting and backend address come from
            // _locator.ServersGrid.SelectedConfiguration.
            string customSpName = $"{selectedConfiguration.StoredProceduresPrefix}CheckDatabaseInUse";
            if (database.IsDatabaseInUse(customSpName))
            {
                // Die Datenbank ist in Benutzung.
                if (selectedConfiguration.RestoreModeLocalBackup.IsOverrideExistingDatabase || String.IsNullOrWhiteSpace(selectedConfiguration.TemPath.Path))
                {
                    // Blocks when overriding is configured or no temp path exists. A ticked e-mail
                    // box sends one message to the translated Restore-Email-Address.
                    CustomMessageBox box = new MaintananceMessageBoxCreator().DatabaseInUseBox(translationSource);
                    box.BuildContent().RootVisual.ShowMessageBox(box);

                    if (box.IsSendEmailChecked)
                    {
                        SendMailMessageToServiceHandler handler = new SendMailMessageToServiceHandler();
                        handler.SendUserMessage(_locator.ServersGrid.SelectedConfiguration.EmailServerSetting, new[] { translationSource.Instance["Restore-Email-Address"] });
                    }

                    return true;
                }
                else
                {
                    // Die Datenbank in den temp Ordner kopieren.
                    string newDatabaseName           = $"{database.Database_Name}_TempDB";
                    // Example: database Sales is copied to TemPath\TempDB.bak and queued for
                    // restore as Sales_TempDB, and the method then returns false.
                    var    tempDatabaseDestinationPath = new DestinationPath(Path.Combine(selectedConfiguration.TemPath.Path));

                    RestoreDatabaseTask restoreTask = new RestoreDatabaseTask
                    {
                        ServerSetting   = database.SqlServerConnection,
                        DatabaseName    = newDatabaseName,
                        TaskDescription = $"Temporäre Kopie der Datenbank {database.Database_Name} für den Restore-Task",
                        BackupFile      = new DestinationPath(Path.Combine(tempDatabaseDestinationPath.Path, "TempDB.bak")),
                        TaskType        = TaskType.RestoreDatabase
                    };

                    BackendClient backendClient = new BackendClient(_locator.ServersGrid.SelectedConfiguration.ServerAdress, _locator.ServersGrid.SelectedConfiguration.IsLocalHost);
                    backendClient.CopyDatabaseToDestination(database.SqlServerConnection, database.Database_Name, new DestinationPath(Path.Combine(tempDatabaseDestinationPath.Path, "TempDB.bak")));

                    backendClient.AddRestoreTask(restoreTask);
                }
            }
        }

        return false;
    }

    private static bool CheckIfBackupFileExists(DataRowView? selectedItem)
    {
        // A null row gives a null path, and File.Exists returns false for null, so having no
        // selection counts as a missing file.
        string? completePath = selectedItem?.CreateManagedFileFromDataRowView().GetCompletePath();

        return File.Exists(completePath);
    }

    private async Task<DatabaseInfo?> GetSelectedDatabase()
    {
        DataRowView? selectedItem    = _locator.BackuptablesGrid.SelectedItem;
        // Precondition: a row is selected. If no name matches, databaseInfo is null.
        DatabaseInfo databaseInfo   = mainWindow.SqlDBGridCtrl.DatabaseInfo_List.FirstOrDefault(x => x.Database_Name == selectedItem["Database_Name"] as string);
        var          checkDatabaseVm = new CheckDatabase(databaseInfo);

        Page      content = checkDatabaseVm.BuildContent();
        Section<ContentInfo>? sectionInfo = content.FindSection<ContentInfo>();

        if (sectionInfo != null)
        {
            sectionInfo.ButtonBarAlignment = ButtonBarAlignment.Center;
            sectionInfo.AddButton<CancelButton>();
            sectionInfo.UpdateLayout();

            // Only an explicit true returns the database. Cancel, close, or a page without a
            // ContentInfo section all give null.
            if (await content.RootVisual.ShowModalDialogAsync(false) == true)
            {
                return databaseInfo;
            }
        }

        return null;
    }
}
