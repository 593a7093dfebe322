/*
 * Two ways to undetach a database. UndetachDatabase confirms through a dialog and asks for the log
 * file when no directory path is known, then calls SqlServerHelper directly.
 * UndetachDatabaseByAttachDatabase prefills an undetach-and-move dialog from an attach task and
 * the configuration. After confirmation it queues an UndetachDatabaseTask with the backend.
 */
using System.Windows;
using System.Windows.Controls;
using ZENSANIA.DatabaseManager.Contracts.Model.Tasks;
using ZENSANIA.DatabaseManager.Dialogs.Controls;
using ZENSANIA.DatabaseManager.Dialogs.Model;
using ZENSANIA.DatabaseManager.Dialogs.Showing;
using ZENSANIA.DatabaseManager.Helper;
using ZENSANIA.DatabaseManager.Helper.Showing;
using ZENSANIA.DatabaseManager.Helper.Translation;
using ZENSANIA.DatabaseManager.Messages;
using ZENSANIA.DatabaseManager.SqlServerClient;
using ZENSANIA.DatabaseManager.ViewModel.Dialog.Database;
using Wpf.Ui.Extensions;

namespace ZENSANIA.DatabaseManager.ViewModel.Ribbon;

public partial class MainRibbonPageViewModel
{
    private async Task UndetachDatabase(DetachedDatabase? database)
    {
        // Nothing happens for a null database, for a page without a ContentInfo section, or for a
        // dialog not confirmed with true.
        if (database != null)
        {
            Dialogs.Model.Page    contentDialog = AttachUndetachDatabaseDialogProvider.BuildSection(database, TranslationSource);
            Section<ContentInfo>? foundSection = contentDialog.FindSection<ContentInfo>();

            if (foundSection != null)
            {
                if (await contentDialog.RootVisual.ShowModalDialogAsync(false) == true)
                {
                    // A blank DirectoryPath opens the log-file search dialog. Its return value is
                    // ignored; only the state of database afterwards decides whether to continue.
                    if (string.IsNullOrWhiteSpace(database.DirectoryPath))
                    {
                        ContentDialog dialog = new SearchForDndLogFile(TranslationSource);
                        dialog.ShowDialog(Application.Current.MainWindow);

                        // Wenn das LogFile nicht gefunden wurde, wird der Vorgang abgelehnt.
                        if (database.LogFile == null || string.IsNullOrWhiteSpace(database.LogFile.FullPath) || !File.Exists(database.Files.FirstOrDefault()?.FullPath))
                        {
                            // The method also stops when the first data file is missing on disk.
                            // An empty Files list gives a null path there, and File.Exists(null)
                            // is false.
                            return;
                        }
                    }

                    // The undetach runs immediately through SqlServerHelper rather than as a
                    // queued backend task.
                    SqlServerHelper.UndetachDatabase(database);
                }
            }
        }
    }

    private async Task UndetachDatabaseByAttachDatabase(AttachDatabaseTask attachDatabase)
    {
        // MoveDatabase starts as false. The network location and fixed drive are prefilled from
        // the attach task and RestoreModeLocalBackup, and the user can change them in the dialog.
        var undetachDatabaseDialogViewmodel = new UndetachAndMoveDatabaseDialogViewModel
        {
            ServerSetting                    = SelectedSqlServer,
            MoveDatabase                     = false,
            SelectedNetworkLocation          = attachDatabase.PathToDiffrentDatabaseLocation,
            SelectedFixedDrive               = selectedConfiguration.RestoreModeLocalBackup.DriveForNewDatabases,
            IsSqlServer2022MoveFeatureActive = selectedConfiguration.SqlServer2022MoveFeatureSettings.IsActive,
        };

        using ContentDialog contentDialog = UndetachAndMoveDatabaseDialogProvider.BuildEditDialogSection(undetachDatabaseDialogViewmodel, TranslationSource, "Bezeichnung_Datenbank_Aushängen");

        // The using declaration disposes the dialog when the method ends; only a true result
        // queues a task.
        if (contentDialog.ShowDialog(Application.Current.MainWindow) == true)
        {
            bool moveDatabase = undetachDatabaseDialogViewmodel.MoveDatabase;

            // Values are read back from the dialog view model. For example, DatabaseName Sales
            // gives the translated Datenbank text followed by 'Sales'. An unselected location or
            // drive leaves PathToMoveDatabase or DriveMap null.
            var newTask = new UndetachDatabaseTask
            {
                ServerSetting      = SelectedSqlServer,
                MoveDatabase       = moveDatabase,
                DatabaseName       = attachDatabase.DatabaseName,
                NotificationType   = undetachDatabaseDialogViewmodel.SelectedNotificationType,
                TaskDescription    = $"{TranslationSource.Instance["Datenbank"]} '{attachDatabase.DatabaseName}'",
                TempPath           = selectedConfiguration.TemPath,
                PathToMoveDatabase = undetachDatabaseDialogViewmodel.SelectedNetworkLocation?.Path,
                DriveMap           = undetachDatabaseDialogViewmodel.SelectedFixedDrive?.Driveletter,
            };

            BackendClient backendClient = new BackendClient(_locator.ServersGrid.SelectedConfiguration.ServerAdress, _locator.ServersGrid.SelectedConfiguration.IsLocalHost);
            backendClient.AddUndetachTask(newTask);
        }
    }
}
