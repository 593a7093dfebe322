/*
 * Runs the WPF application lifecycle. On startup it fixes the thread cultures and configures the
 * composition root. It then loads settings, falling back to a backup, then an installer
 * configuration, then defaults, and restores the saved finished tasks. It also enforces a single
 * instance through a named mutex and a named pipe. Plugins load on a background task, and the
 * ribbon's plugin list is refreshed on the UI thread once loading ends. On exit, the UI state and
 * the finished tasks are written back to the same GZip file that startup reads.
 */
using ZENSANIA.DatabaseManager.Contracts.Interface;
using ZENSANIA.DatabaseManager.Contracts.Model;
using ZENSANIA.DatabaseManager.Dialogs;
using ZENSANIA.DatabaseManager.Dialogs.Enum;
using ZENSANIA.DatabaseManager.Helper;
using ZENSANIA.DatabaseManager.Model;
using ZENSANIA.DatabaseManager.Mvvm;
using ZENSANIA.DatabaseManager.SqlWorker.AppSettings;
using ZENSANIA.DatabaseManager.ViewModel;
using ZENSANIA.DatabaseManager.ViewModel.Ribbon;
using ZENSANIA.DataTransfer.DTO.Installer;
using ZENSANIA.SerializeHelper;
using ZENSANIA.SerializeHelper.AppSettingsManager;
using ZENSANIA.SerializeHelper.Model;
using ZENSANIA.SerializeHelper.Serializers;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;
using Wpf.Ui.Appearance;

namespace ZENSANIA.DatabaseManager
{
    public partial class App : Application
    {
        /// <summary>
        /// The mutex is created unowned and lives for the whole process. LoadSettings tries to
        /// acquire it only when OnlyOneInstance is set.
        /// </summary>
        private static readonly Mutex _mutex = new Mutex(false, "6CAE434D-41FB-4483-B455-2D6B9D421782");

        /// <summary>
        /// Set to true just before the shutdowns started by CloseApplication and by the exception
        /// dialog's quit handler.
        /// </summary>
        public static bool ForceClose { get; set; }

        public static bool InitialLoad { get; set; }

        /// <summary>
        /// Holds the command-line arguments. When another instance already runs, the first argument
        /// is forwarded to it as the file to restore.
        /// </summary>
        public static string[] StartupArgs { get; set; }

        public static void CloseApplication()
        {
            ForceClose = true;
            Current.Shutdown();
        }

        /// <summary>
        /// The UI state is saved first, then the finished tasks go to Tasks.bin, which LoadSettings
        /// reads on the next start. A serialization failure is only shown to the user.
        /// </summary>
        protected override void OnExit(ExitEventArgs e)
        {
            var appFolder = StaticAppSettings.AppSettingsFolder;
            string pathTasks = Path.Combine(appFolder, "Tasks.bin");
            // CreateDirectory does nothing if the folder already exists, so the save does not fail
            // just because the settings folder is missing.
            Directory.CreateDirectory(appFolder);

            ViewModelLocator viewModelLocator = new ViewModelLocator();
            viewModelLocator.UiState.Save();

            var result = BinarySerializer.SerializeToFile(viewModelLocator.Backend.FinishedTaskBases, pathTasks, BinarySerializeMethod.GZip);
            if (!result.Successful)
            {
                DXMessageBox.Show(result.ToString());
            }
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            // This is stored before LoadSettings because the single-instance check there forwards
            // the first argument.
            StartupArgs = e.Args;
            InitialLoad = true;

            // Formatting follows British English conventions, for example day/month date order,
            // while the UI culture is neutral English.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-GB");
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("en");

            AppCompositionRoot.Configure();
            LoadSettings();

            ViewModelLocator viewModelLocator = new ViewModelLocator();
            viewModelLocator.UiState.Load();

            ApplicationThemeManager.ApplySystemTheme();

            // The helper is assigned before the task starts, so the background loader and the
            // ribbon refresh use the same instance.
            StaticAppSettings.PluginHelper = new PluginHelper();
            Task.Factory.StartNew(() =>
            {
                StaticAppSettings.PluginHelper.LoadPlugins();
                // The ribbon reads the plugins when it loads, which may be before this: its plugin
                // group is refreshed on the UI thread once loading has ended.
                ThreadingHelper.InvokeIfRequired(() =>
                {
                    MainRibbonPageViewModel ribbon = new ViewModelLocator().MainRibbonPage;
                    // Running the loaded command again makes the ribbon read the plugins that are
                    // now loaded. Refreshing the default view updates any list bound to them.
                    ribbon.LoadedCommand.Execute(null);
                    CollectionViewSource.GetDefaultView(ribbon.Plugins)?.Refresh();
                });
            });
        }

        /// <summary>
        /// Offers the user a settings backup when the main settings could not be loaded. It returns
        /// at once if there is no service, the backup lookup fails, or there are no backups. A
        /// successful restore ends the process with code 0, so the restored file is read on the
        /// next start. Any exception raised by the dialog is caught, so the caller's fallback still
        /// runs.
        /// </summary>
        private static void RestoreSettings()
        {
            var settingsService = StaticAppSettings.SettingsService;
            if (settingsService == null)
            {
                return;
            }

            var backupsResult = settingsService.GetBackups();
            if (!backupsResult.Successful || backupsResult.Value == null || !backupsResult.Value.Any())
            {
                return;
            }

            try
            {
                FormDialog formDialog = new FormDialog("Load Settings Error", $"Could not load settigs (file corrupt or not existing), but there are backupfiles. Do you want to load settings backup?")
                {
                    LabelHorizontalAlignment = TextAlignment.Left,
                    DescriptionWidth = 100
                };

                // Each backup becomes a radio option, shown by its SettingsFileName property.
                var radioGroup = formDialog.AddRadioGroup("Settings Backup", backupsResult.Value.ToList<object>(), null, null, 300, false, "SettingsFileName");

                var dialogResult = formDialog.ShowDialog(MessageBoxButton.YesNo);

                if (dialogResult == MessageBoxResult.Yes)
                {
                    var copyResult = settingsService.RestoreBackup((SettingsBackupFile)radioGroup.SelectedItem);
                    if (copyResult.Successful && copyResult.Value != null)
                    {
                        DXMessageBox.Show("Settings restored, please restart application.", "Restore", MessageBoxButton.OK, MessageBoxImage.Information);
                        Environment.Exit(0);
                    }
                    else
                    {
                        DXMessageBox.Show("Could not load backup", "Restore", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
            }
            catch
            {

            }
        }

        private void App_OnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // Handled keeps the application running unless the user quits from the dialog.
            e.Handled = true;
            // The dialog is set up to save the exception as an error report. If the user quits
            // from it, the app shuts down with exit code -1.
            ExceptionDialog dialog = new ExceptionDialog(e.Exception, SaveErrorReportType.SaveExceptionAsErrorReport);
            dialog.QuitEvent += exceptionDialog =>
            {
                ForceClose = true;
                Current.Shutdown(-1);
            };
            // The dialog is shown through the messenger in the context of the main window, not
            // directly from this handler.
            Messenger.Default.Send(new ExecuteInMainWindow(window =>
            {
                dialog.ShowDialog();
            }));
        }

        /// <summary>
        /// Creates the settings service, reports any legacy migration error, and loads the
        /// settings. After that it runs the version update step and restores the finished tasks.
        /// The single-instance check comes last, and it may end the process.
        /// </summary>
        private void LoadSettings()
        {
            var settingsService = new SqlWorker.AppSettings.SettingsService(StaticAppSettings.AppSettingsFolder, "Settings.config", "Settings");
            // The handler is subscribed before the first Load, so errors raised from then on reach
            // it. The handler acts only on Save errors.
            settingsService.SettingsError += OnSettingsServiceError;
            StaticAppSettings.SettingsService = settingsService;

            // A failed migration is shown as a warning, and loading goes on with whatever Load
            // then returns.
            if (settingsService.LegacyMigrationError != null)
            {
                DXMessageBox.Show(
                    "Die Einstellungen konnten nicht aus der alten Konfigurationsdatei migriert werden.\n\n" +
                    settingsService.LegacyMigrationError.Message +
                    "\n\nDie Standardeinstellungen werden verwendet.",
                    "Migration fehlgeschlagen",
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning);
            }

            var loadResult = settingsService.Load();
            if (!loadResult.Successful || settingsService.Current == null)
            {
                RestoreSettings();
                // Current is checked again because RestoreSettings returns without exiting
                // whenever no backup was restored.
                if (settingsService.Current == null)
                {
                    settingsService.Replace(LoadSettingsFromPeldetec() ?? new Settings { AppVersion = StaticAppSettings.AppVersion });
                }
            }

            // Any difference between the stored and running version, older or newer, passes both
            // values to UpdateResolver. Fresh defaults carry the running version, so they never
            // trigger it.
            if (StaticAppSettings.Settings.AppVersion != StaticAppSettings.AppVersion)
            {
                new UpdateResolver().ResolveUpdate(StaticAppSettings.Settings.AppVersion, StaticAppSettings.AppVersion);
            }

            string pathTasks = Path.Combine(StaticAppSettings.AppSettingsFolder, "Tasks.bin");
            List<TaskBase?> taskbases = new List<TaskBase?>();

            // A missing file leaves the list empty. A file that cannot be read is reported and
            // deleted, so the next start does not fail on it again.
            if (File.Exists(pathTasks))
            {
                var resultTasks = BinarySerializer.Deserialize<List<TaskBase>>(pathTasks, BinarySerializeMethod.GZip);
                if (resultTasks.Successful)
                {
                    taskbases = resultTasks.Value ?? new List<TaskBase?>();
                }
                else
                {
                    DXMessageBox.Show($"Error restoring Tasks:\n{resultTasks}\n Task queue has been cleared.");
                    File.Delete(pathTasks);
                }
            }

            // OfType drops null entries and any item that does not implement ITask.
            new ViewModelLocator().Backend.FinishedTasks = taskbases.OfType<ITask>().ToList();

            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-GB");
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("en");

            if (StaticAppSettings.Settings.OnlyOneInstance)
            {
                // Waits up to one second. If the mutex stays held elsewhere, this instance asks
                // the running one to restore its window and open the first argument, or null when
                // there are none. It then exits with code 0 and never starts a server.
                if (!_mutex.WaitOne(TimeSpan.FromSeconds(1), false))
                {
                    NamedPipeHelper.SendMessage(new OpenNamedPipeModel { RestoreWindow = true, RestoreFile = StartupArgs.FirstOrDefault() });
                    Environment.Exit(0);
                    return;
                }

                // Only the instance that holds the mutex starts the named pipe server.
                NamedPipeHelper.StartServer();
            }
        }

        /// <summary>
        /// Builds the first settings from an installer settings XML under the roaming application
        /// data folder. This happens only if that file deserializes and the user agrees; otherwise
        /// it returns null, so the caller uses defaults. Missing SQL server data falls back to
        /// localhost, local hosting, and no integrated security. The encrypted password is copied
        /// as it is. The one destination path takes the installer's database backup path.
        /// </summary>
        private Settings? LoadSettingsFromPeldetec()
        {
            var settingsFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "LB.Net");
            var deserializer = new Deserializer();
            var result = deserializer.OpenFromXml<InstallerSettingsDto>(settingsFolder, out var _, null, "InstallerSettings.xml", false);
            if (result != null)
            {
                if (DXMessageBox.Show($"{"NORMEREX installation configuration was found, " +
                    "this can be used to automatically create the inital configuration."}\n\nDo you want to automatically create the inital configuration?", "Auto Config", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    var sql = result.DatabaseConnection?.SqlServer;

                    var settings = new Settings
                    {
                        Servers = new()
                        {
                            new Configuration
                            {
                                Id = Guid.NewGuid(),
                                TemPath = new(Path.Combine(Path.GetTempPath(), "ZENSANIA", "ZensaniaDatabaseManagerTemp")),
                                Name = "NormeRex",
                                ServerAdress = sql?.Server ?? "localhost",
                                IsLocalHost = true,
                                SQLServerConnections = new()
                                {
                                    new SQLServerConnection
                                    {
                                        Id = Guid.NewGuid(),
                                        IsOnLocalhost = sql?.IsLocal ?? true,
                                        Name = sql?.Server ?? "localhost",
                                        ServerAdress = sql?.Server ?? "localhost",
                                        InstanceName = sql?.Instance,
                                        IntegratedSecurity = sql?.Authentication?.IntegratedSecurity ?? false,
                                        SqlUsername = sql?.Authentication?.Username,
                                        EncryptedSqlPassword = sql?.Authentication?.EncryptedPassword
                                    }
                                },
                                DestinationPaths = new()
                                {
                                    new()
                                    {
                                        Name = "SQL Datenbanksicherungen",
                                        FilePath = result.SqlServerInstallationSettings?.DatabaseBackupPath
                                    }
                                }
                            }
                        }
                };
                    return settings;
                }
            }
            return null;
        }

        /// <summary>
        /// Shows the exception in a modal dialog, then ends the process with exit code 1, whether
        /// the user quits from the dialog or just closes it.
        /// </summary>
        private void SettingsError(Exception exception)
        {
            ExceptionDialog dialog = new ExceptionDialog(exception);

            dialog.QuitEvent += exceptionDialog =>
            {
                exceptionDialog.Close();
                Environment.Exit(1);
            };
            dialog.ShowDialog();

            Environment.Exit(1);
        }

        private void OnSettingsServiceError(object? sender, AppSettingsErrorEventArgs e)
        {
            // Only save failures are escalated here; failures of other operations are ignored.
            if (!string.Equals(e.Operation, "Save", StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            // The result's own exception is preferred. Otherwise one is built from its short
            // message, or from a generic text when there is no result.
            var saveException = e.Result?.GetException() ?? new Exception(e.Result?.ShortMessage ?? "Could not save settings.");
            SettingsError(saveException);
        }
    }
}
