/*
 * Provides the main ribbon's database commands: truncating logs, setting database owners,
 * attaching and detaching databases, running custom plugins, and managing the file tree. Each
 * command is created lazily on first read and cached in a backing field, and its can-execute check
 * reads selection state from the shared _locator view models. The execute methods build a
 * BackendClient from the server configuration selected in ServersGrid and pass it the connection
 * selected in SqlServersGrid, so both selections feed every backend call. Some methods add one
 * task per selected database; the attach and detach methods call the backend directly and refresh
 * DatabasesGrid afterwards. The XML mapping file that DetachDatabase_Execute can save is the input
 * that BatchAttachDatabases_Execute reads back.
 */
using ZENSANIA.DatabaseManager.Contracts.Model;
using ZENSANIA.DatabaseManager.Contracts.Model.Tasks;
using ZENSANIA.DatabaseManager.Dialogs;
using ZENSANIA.DatabaseManager.Dialogs.Controls;
using ZENSANIA.DatabaseManager.Dialogs.Enum;
using ZENSANIA.DatabaseManager.Dialogs.Interface;
using ZENSANIA.DatabaseManager.Dialogs.Model;
using ZENSANIA.DatabaseManager.Helper;
using static ZENSANIA.DatabaseManager.Helper.PluginHelper;
using ZENSANIA.DatabaseManager.Mvvm;
using ZENSANIA.SerializeHelper;
using ZENSANIA.SerializeHelper.Model;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Windows;
using System.Windows.Controls;

namespace ZENSANIA.DatabaseManager.ViewModel.Ribbon;

public partial class MainRibbonPageViewModel : ViewModelBase
{
    #region Properties

    /// <summary>
    /// Enabled only when a database is selected and DatabasesGrid reports it as a regular database;
    /// see TruncateDatabase_CanExecute.
    /// </summary>
    public RelayCommand TruncateDatabase => _truncateDatabase ??= new RelayCommand(TruncateDatabase_Execute,
        TruncateDatabase_CanExecute);

    /// <summary>
    /// Needs only a selected database, with no regular-database check as truncating has.
    /// </summary>
    public RelayCommand SetDbOwner => _setDbOwner ??= new RelayCommand(SetDbOwner_Execute,
        () => { return _locator.DatabasesGrid.SelectedSqlDatabase is not null; });

    /// <summary>
    ///     Attach a Database (*.mdf/*.ldf)
    /// </summary>
    public RelayCommand AttachDatabase => _attachDatabase ??= new RelayCommand(AttachDatabase_Execute,
        () => { return _locator.SqlServersGrid.SelectedSqlConnection is not null; });
    /// <summary>
    ///     Attach multiple Databases (*.mdf/*.ldf) with detachedDatabaseMapping file
    /// </summary>
    public RelayCommand BatchAttachDatabases => _batchAttachDatabases ??= new RelayCommand(BatchAttachDatabases_Execute, () => { return true; });

    /// <summary>
    ///     Attach all Databases (*.mdf/*.ldf) in the provided folder
    /// </summary>
    public RelayCommand AttachFolder => _attachFolder ??= new RelayCommand(AttachFolder_Execute, () => { return true; });

    /// <summary>
    ///     Detach the current database
    /// </summary>
    public RelayCommand DetachDatabase => _detachDatabase ??= new RelayCommand(DetachDatabase_Execute,
        () => { return _locator.DatabasesGrid.SelectedSqlDatabase is not null; });

    /// <summary>
    /// The can-execute lambda ignores its plugin argument, so any plugin is enabled as soon as a
    /// database is selected.
    /// </summary>
    public RelayCommand<EdsPlugin> ExecuteCustomPlugin => _executeCustomPlugin ??= new RelayCommand<EdsPlugin>(
        ExecuteCustomPlugin_Execute,
        (plugin) => { return _locator.DatabasesGrid.SelectedSqlDatabase is not null; });

    #region FileManager

    /// <summary>
    ///     Refresh the Files in the tree
    /// </summary>
    public RelayCommand RefreshFiles => _refreshFiles ??= new RelayCommand(RefreshFiles_Execute, RefreshFiles_CanExecute);

    #endregion FileManager

    #region TreeExpander

    /// <summary>
    /// Returns the files tree's own command instances rather than creating new ones, so expand and
    /// collapse keep the tree's enablement logic.
    /// </summary>
    public RelayCommand ExpandAllTree => _locator.FilesTree.ExpandAllTree;

    public RelayCommand CollapseAllTree => _locator.FilesTree.CollapseAllTree;

    #endregion TreeExpander

    #region Files

    public RelayCommand DeleteFile => _deleteFile ??= new RelayCommand(DeleteFile_Execute, DeleteFile_CanExecute);

    #endregion Files

    #endregion Properties

    #region Methods

    #region DatabasesGrid

    /// <summary>
    /// Asks once for the whole selection, then adds one TruncateLogTask per selected database
    /// through a single client; answering No adds nothing.
    /// </summary>
    private void TruncateDatabase_Execute()
    {
        var sqlDatabases = _locator.DatabasesGrid.SelectedSqlDatabases;

        // Each database name goes on its own line, so selecting A and B shows "A" and "B" beneath
        // the question.
        if (DXMessageBox.Show($"Cleanup log files for database: \n\n{string.Join("\n", sqlDatabases.Select(x => x.Name))}",
                "Confirm", MessageBoxButton.YesNo,
                MessageBoxImage.Question) == MessageBoxResult.Yes)
        {
            // The client targets the server chosen in ServersGrid, while each task's ServerSetting
            // comes from SqlServersGrid, so both selections must be set.
            var client = new BackendClient(_locator.ServersGrid.SelectedConfiguration.ServerAdress,
                _locator.ServersGrid.SelectedConfiguration.IsLocalHost);

            foreach (var sqlDatabase in sqlDatabases)
            {
                // Every task starts as Unprocessed and is stamped with local time and the current
                // Windows account name.
                TruncateLogTask task = new()
                {
                    CreatingTime = DateTime.Now,
                    DatabaseName = sqlDatabase.Name,
                    TaskState = TaskState.Unprocessed,
                    ServerSetting = _locator.SqlServersGrid.SelectedSqlConnection,
                    TaskDescription = $"Trunkcate log from database {sqlDatabase.Name}",
                    UserName = WindowsIdentity.GetCurrent().Name
                };

                client.AddTruncateLogTask(task);
            }
        }
    }
    /// <summary>
    /// Both conditions must hold; a selection that is not a regular database disables log
    /// truncation.
    /// </summary>
    private bool TruncateDatabase_CanExecute()
    {
        return _locator.DatabasesGrid.SelectedSqlDatabase is not null && _locator.DatabasesGrid.SelectedDatabaseIsRegularDatabase;
    }

    /// <summary>
    /// Shows a form whose radio choice decides which inputs are enabled, builds one SqlUser from
    /// the chosen option on OK, and adds a SetDbOwnerTask for each selected database using that
    /// same owner.
    /// </summary>
    private void SetDbOwner_Execute()
    {
        var client = new BackendClient(_locator.ServersGrid.SelectedConfiguration.ServerAdress,
            _locator.ServersGrid.SelectedConfiguration.IsLocalHost);

        var selectedDbs = _locator.DatabasesGrid.SelectedSqlDatabases;
        // Existing logins are fetched before the dialog opens so the combo box can be filled; the
        // connection passed here comes from a newly created ViewModelLocator's SqlServersGrid, not
        // from _locator.
        client.GetAllSqlUsers(new ViewModelLocator().SqlServersGrid.SelectedSqlConnection, out var allSqlUsers);

        // These keys are used again to look up both the UI controls (DialogFormUiElements) and the
        // form models (DialogFormElements), and the radio texts are compared as literal strings
        // later, so renaming a key or an item means changing every matching lookup and comparison.
        Dictionary<string, IDialogFormElement> dialogElements = new()
        {
            {
                "SetOwner", new RadioGroupFormElement
                {
                    ElementDescription = "Set Owner",
                    ItemSource = new List<object>(3)
                    {
                        "Use default ZENSANIA User",
                        "Existing User",
                        "New User"
                    },
                    SelectedItem = "Use default ZENSANIA User",
                    ElementWidth = 150
                }
            },
            {
                "ExistingUsers", new ComboboxFormElement
                {
                    ElementDescription = "Existing Users",
                    ItemSource = [.. allSqlUsers.Select(x => x.Username)]
                }
            },
            {
                "Username", new TextBoxFormElement
                {
                    ElementDescription = "Username"
                }
            },
            {
                "Password", new PasswordFormElement
                {
                    ElementDescription = "Password"
                }
            }
        };

        // The casts that follow assume the dialog creates a ComboBoxEdit, TextBox, PasswordBox and
        // ListBoxEdit for these element types; any other control type throws InvalidCastException.
        // The initial disabled state matches the default radio selection.
        var formdialog = new OldFormDialog("Set Owner", $"Set new Owner for database(s): \n\n{string.Join("\n", selectedDbs.Select(x => x.Name))}?",
            dialogElements);

        ((ComboBoxEdit)formdialog.DialogFormUiElements["ExistingUsers"]).IsEnabled = false;

        ((TextBox)formdialog.DialogFormUiElements["Username"]).IsEnabled = false;
        ((PasswordBox)formdialog.DialogFormUiElements["Password"]).IsEnabled = false;

        ((ListBoxEdit)formdialog.DialogFormUiElements["SetOwner"]).SelectedIndexChanged += (sender, args) =>
        {
            // The three checks are independent, but the item can equal only one string, so at most
            // one branch runs: default disables all inputs, Existing enables only the combo box,
            // New enables only username and password.
            if ((string)((ListBoxEdit)sender).SelectedItem == "Use default ZENSANIA User")
            {
                ((ComboBoxEdit)formdialog.DialogFormUiElements["ExistingUsers"]).IsEnabled = false;

                ((TextBox)formdialog.DialogFormUiElements["Username"]).IsEnabled = false;
                ((PasswordBox)formdialog.DialogFormUiElements["Password"]).IsEnabled = false;
            }

            if ((string)((ListBoxEdit)sender).SelectedItem == "Existing User")
            {
                ((ComboBoxEdit)formdialog.DialogFormUiElements["ExistingUsers"]).IsEnabled = true;

                ((TextBox)formdialog.DialogFormUiElements["Username"]).IsEnabled = false;
                ((PasswordBox)formdialog.DialogFormUiElements["Password"]).IsEnabled = false;
            }

            if ((string)((ListBoxEdit)sender).SelectedItem == "New User")
            {
                ((ComboBoxEdit)formdialog.DialogFormUiElements["ExistingUsers"]).IsEnabled = false;

                ((TextBox)formdialog.DialogFormUiElements["Username"]).IsEnabled = true;
                ((PasswordBox)formdialog.DialogFormUiElements["Password"]).IsEnabled = true;
            }
        };

        // Values are read from the form element models, not from the controls, after the dialog
        // closes with OK; Cancel does nothing.
        if (formdialog.Dialog.ShowDialog(MessageBoxButton.OKCancel) == MessageBoxResult.OK)
        {
            // Stays null when the chosen option lacks its required input, which leads to the
            // message in the else branch.
            SqlUser selectedOwner = null;

            var whiteRadioGroupFormElement = (RadioGroupFormElement)formdialog.DialogFormElements["SetOwner"];
            var white = (string)whiteRadioGroupFormElement.SelectedItem;
            // The null-conditional turns an empty combo selection into null, which then fails the
            // IsNullOrWhiteSpace check below.
            var selectedexistingOwner =
                ((ComboboxFormElement)formdialog.DialogFormElements["ExistingUsers"]).SelectedItem?.ToString();
            var newOwnerUsername = ((TextBoxFormElement)formdialog.DialogFormElements["Username"]).Text;
            var newOwnerPassword = ((PasswordFormElement)formdialog.DialogFormElements["Password"]).Password;

            // This option always queues the fixed "ZENSANIA" login together with its preset
            // password.
            if (white == "Use default ZENSANIA User")
            {
                selectedOwner = new SqlUser
                {
                    Username = "ZENSANIA",
                    Password = "<default-password>"
                };
            }

            // For example, "Existing User" with nothing picked leaves selectedOwner null, so no
            // tasks are added.
            if (white == "Existing User" && !string.IsNullOrWhiteSpace(selectedexistingOwner))
            {
                selectedOwner = new SqlUser
                {
                    Username = selectedexistingOwner
                    // Password should not be sent in this case (to prevent password change)
                };
            }

            // Both fields are required; username "svc" with a blank password yields no owner.
            if (white == "New User" && !string.IsNullOrWhiteSpace(newOwnerUsername) && !string.IsNullOrWhiteSpace(newOwnerPassword))
            {
                selectedOwner = new SqlUser
                {
                    Username = newOwnerUsername,
                    Password = newOwnerPassword
                };
            }

            if (selectedOwner is not null)
            {
                foreach (var selectedDb in selectedDbs)
                {
                    // Every task in the loop references the same SqlUser instance.
                    var parameter = new SetDbOwnerTask
                    {
                        CreatingTime = DateTime.Now,
                        DatabaseName = selectedDb.Name,
                        DatabaseOwner = selectedOwner,
                        TaskState = TaskState.Unprocessed,
                        ServerSetting = _locator.SqlServersGrid.SelectedSqlConnection,
                        TaskDescription = $"Set Owner for database {selectedDb.Name}",
                        UserName = WindowsIdentity.GetCurrent().Name
                    };
                    client.AddSetDbOwnerTask(parameter);
                }
            }
            else
            {
                // The dialog is not reopened, so the user must start the command again to correct
                // the input.
                DXMessageBox.Show("No User selected or new user data is missing");
            }
        }
    }

    #endregion DatabasesGrid

    #region DatabaseGrid functions

    /// <summary>
    /// Collects a database name and one or more files, checks both when OK is clicked, calls
    /// AttachDatabase while a loading bar is shown, and refreshes the grid if the result validates.
    /// </summary>
    private void AttachDatabase_Execute()
    {
        FormDialog formDialog = new("Attach Database",
            "Please select the database name and the files (*.mdf,*.ldf) you want to attach to the Server",
            null, 300)
        {
            LabelHorizontalAlignment = TextAlignment.Left,
            DescriptionWidth = 100
        };

        var databaseName = formDialog.AddTextbox("Database Name");
        // The selector allows several files; its Path holds them separated by ';', which is split
        // later.
        var databaseFiles = formDialog.AddPathSelector("DatabaseFiles", PathSelectorType.MultipleFiles, null, null, true);

        // Both checks run, so both error messages can appear for one click; setting args.Cancel on
        // either failure rejects the OK click.
        formDialog.OkButtonClick += (sender, args) =>
        {
            if (string.IsNullOrWhiteSpace(databaseName.Text))
            {
                DXMessageBox.Show("Database name cannot be null!", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                args.Cancel = true;
            }
            if (string.IsNullOrWhiteSpace(databaseFiles.Path))
            {
                DXMessageBox.Show("No database files selected", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                args.Cancel = true;
            }
        };

        if (formDialog.ShowDialog(MessageBoxButton.OKCancel) == MessageBoxResult.OK)
        {
            var client = new BackendClient(_locator.ServersGrid.SelectedConfiguration.ServerAdress,
                _locator.ServersGrid.SelectedConfiguration.IsLocalHost);

            LoadingBar.Show("Attaching Database");
            // For a Path of "C:\d\a.mdf;C:\d\a_log.ldf" the list holds two entries. The out value
            // is discarded and only the returned result is checked.
            var retVal = client.AttachDatabase(
                new AttachDatabaseParameter
                {
                    SqlServerConnection = _locator.SqlServersGrid.SelectedSqlConnection,
                    DatabaseName = databaseName.Text,
                    DatabaseFiles = [.. databaseFiles.Path.Split(';')]
                },
                out _);
            LoadingBar.Hide();

            // The grid is refreshed only when the returned result validates.
            if (retVal.ValidateOperationResult())
                _locator.DatabasesGrid.RefreshDatabases();
        }
    }

    /// <summary>
    /// Reads a mapping XML file, such as the one saved after a detach, and sends its contents with
    /// a server-side base path to BatchAttachDatabase; the form's inputs are not checked before
    /// use.
    /// </summary>
    private void BatchAttachDatabases_Execute()
    {
        FormDialog formDialog = new("Batch Attach Databases",
            "With this function you can attach mutltiple Databases at once.", null)
        {
            LabelHorizontalAlignment = TextAlignment.Left,
            DescriptionWidth = 100
        };
        var basePath = formDialog.AddTextbox("BasePath(Server)", hint: "This path is the absolute path to the databases on the server. In most cases this is the default backup path");
        var mappingFile = formDialog.AddPathSelector("Mapping File", PathSelectorType.File, null, null, true);

        if (formDialog.ShowDialog(MessageBoxButton.OKCancel) == MessageBoxResult.OK)
        {
            var parameterBasePath = basePath.Text;
            var mappingFilePath = mappingFile.Path;

            var client = new BackendClient(_locator.ServersGrid.SelectedConfiguration.ServerAdress, _locator.ServersGrid.SelectedConfiguration.IsLocalHost);

            var deserializer = new Deserializer();
            // OpenFromXml takes a folder and a file name separately, so "D:\maps\x.xml" becomes
            // "D:\maps" and "x.xml". Its return value is passed on directly as the mapping
            // collection.
            var retVal = deserializer.OpenFromXml<DetachedDatabasesCollection>(Path.GetDirectoryName(mappingFilePath), out _, specificFilename: Path.GetFileName(mappingFilePath));

            var result = client.BatchAttachDatabase(
                new BatchAttachDatabaseParameter
                {
                    SqlServerConnection = _locator.SqlServersGrid.SelectedSqlConnection,
                    LocalBasePath = parameterBasePath,
                    DetachedDatabasesCollection = retVal
                },
                out _);

            // Refreshes only when the batch result validates.
            if (result.ValidateOperationResult())
                _locator.DatabasesGrid.RefreshDatabases();
        }
    }

    /// <summary>
    /// Sends a folder path and an optional base-path override to AttachFolder; the databases inside
    /// the folder are not listed here.
    /// </summary>
    private void AttachFolder_Execute()
    {
        FormDialog formDialog = new("Attach Folder",
            "With this function you can attach mutltiple Databases in one fodler (Folder must be accessable directly)",
            null, 300)
        {
            LabelHorizontalAlignment = TextAlignment.Left,
            DescriptionWidth = 125
        };
        var overwriteBasePathBox = formDialog.AddTextbox("Overwrite BasePath",
            hint: "With this you can overwrite the base path for the Databases (Optional)");

        var folderSelector = formDialog.AddPathSelector("Folder", PathSelectorType.Folder, null, null, true);

        if (formDialog.ShowDialog(MessageBoxButton.OKCancel) == MessageBoxResult.OK)
        {
            // An empty override is passed through as an empty or null string; no check is made
            // here.
            var overwriteBasePath = overwriteBasePathBox.Text;
            var folderPath = folderSelector.Path;

            var client = new BackendClient(_locator.ServersGrid.SelectedConfiguration.ServerAdress, _locator.ServersGrid.SelectedConfiguration.IsLocalHost);

            var retVal = client.AttachFolder(new AttachFolderParameter
            {
                FolderToAttach = folderPath,
                OverwriteBasePath = overwriteBasePath,
                SqlServerConnection = _locator.SqlServersGrid.SelectedSqlConnection
            }, out _);

            if (retVal.ValidateOperationResult())
                _locator.DatabasesGrid.RefreshDatabases();
        }
    }

    /// <summary>
    /// After the detach call, offers to save a mapping file for a later batch attach, optionally
    /// removing a former base path from the stored paths. The grid is refreshed whenever the detach
    /// was confirmed.
    /// </summary>
    private void DetachDatabase_Execute()
    {
        var sqlDatabases = _locator.DatabasesGrid.SelectedSqlDatabases;

        if (DXMessageBox.Show($"Do you want to detach this database(s)?\n\n{string.Join("\n", sqlDatabases.Select(x => x.Name))}\n\nDetached databases will not be removed and will remain as file", "Confirm Detach", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
        {
            var client = new BackendClient(_locator.ServersGrid.SelectedConfiguration.ServerAdress, _locator.ServersGrid.SelectedConfiguration.IsLocalHost);

            LoadingBar.Show("Detaching Database");
            // The method's return value is ignored; only the out collection is used afterwards.
            client.DetachDatabase(
                new DetachDatabaseParameter
                {
                    SqlServerConnection = _locator.SqlServersGrid.SelectedSqlConnection,
                    SqlDatabases = sqlDatabases.ToList()
                },
                out var detachedDatabasesCollection);
            LoadingBar.Hide();

            // Built before the mapping check but shown only when at least one detached database
            // was reported.
            FormDialog mappingFileDialog = new("Save Mapping File", "Do you want to save a mapping file for later attachment?", null)
            {
                LabelHorizontalAlignment = TextAlignment.Left,
                DescriptionWidth = 100
            };

            var basePathBox = mappingFileDialog.AddTextbox("Former Base RelativePath", hint: "If the SQL server has a changed base path, you can enter the old one.");

            // Comparing with true treats null mappings, a null list and an empty list alike as
            // nothing to save, so no prompt appears.
            if (detachedDatabasesCollection.DatabaseMappings?.DetachedDatabases?.Any() == true)
            {
                if (mappingFileDialog.ShowDialog(MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    // Replace removes every occurrence of the entered text, not just a leading
                    // prefix; with "D:\SQL\" a DirectoryPath of "D:\SQL\Data" becomes "Data". The
                    // same text is removed from each file's RelativePath and from the log file's
                    // path.
                    if (!string.IsNullOrWhiteSpace(basePathBox.Text))
                    {
                        detachedDatabasesCollection.DatabaseMappings.DetachedDatabases.ForEach(x =>
                        {
                            x.DirectoryPath = x.DirectoryPath.Replace(basePathBox.Text, string.Empty);
                            x.Files?.ForEach(y => y.RelativePath = y.RelativePath?.Replace(basePathBox.Text, string.Empty));
                            x.LogFile.RelativePath = x.LogFile.RelativePath?.Replace(basePathBox.Text, string.Empty);
                        });
                    }

                    // A "yyy" year prints all digits of a four-digit year, so the default name has
                    // the form DetachedDatabases_yyyyMMdd-HHmmss.xml.
                    SaveFileDialog dialog = new()
                    {
                        Filter = "XML File (*.xml)|*.xml",
                        FileName = $"DetachedDatabases_{DateTime.Now:yyyMMdd-HHmmss}.xml"
                    };
                    // ShowDialog returns a nullable bool; comparing with true treats a cancelled
                    // or closed dialog as no save.
                    if (dialog.ShowDialog() == true && dialog.FileName != string.Empty)
                    {
                        var serializer = new Serializer();
                        // Only DatabaseMappings is written, split into folder and file name for
                        // the serializer.
                        var retVal = serializer.SaveObjectToXml(detachedDatabasesCollection.DatabaseMappings,
                            Path.GetDirectoryName(dialog.FileName), Path.GetFileName(dialog.FileName));
                        if (!retVal.Successful)
                        {
                            DXMessageBox.Show($"Error saving mapping file:\n{retVal.Error}", "Error",
                                MessageBoxButton.OK,
                                MessageBoxImage.Error);
                        }
                    }
                    
                }
            }
            // Runs even when no mapping file was offered or saved, so the grid reflects the detach
            // either way.
            _locator.DatabasesGrid.RefreshDatabases();
        }
    }

    /// <summary>
    /// The plugin helper builds the task from the plugin, the selected database and the selected
    /// connection; the task is sent only if that creation result validates.
    /// </summary>
    private void ExecuteCustomPlugin_Execute(EdsPlugin edsPlugin)
    {
        var selectedSqlDatabase = _locator.DatabasesGrid.SelectedSqlDatabase;
        var sqlConnection = _locator.SqlServersGrid.SelectedSqlConnection;

        if (StaticAppSettings.PluginHelper.CreateTask(edsPlugin, selectedSqlDatabase, sqlConnection,
                out var customTask).ValidateOperationResult())
        {
            var client = new BackendClient(_locator.ServersGrid.SelectedConfiguration.ServerAdress, _locator.ServersGrid.SelectedConfiguration.IsLocalHost);
            client.AddCustomPluginTask(customTask);
        }
    }

    #endregion DatabaseGrid functions

    #region Files

    /// <summary>
    /// Passes the refresh on to the files tree view model.
    /// </summary>
    private void RefreshFiles_Execute()
    {
        _locator.FilesTree.RefreshFiles();
    }
    /// <summary>
    /// Refreshing needs a selected server configuration in ServersGrid.
    /// </summary>
    private bool RefreshFiles_CanExecute()
    {
        return _locator.ServersGrid.SelectedConfiguration is not null;
    }

    #endregion Files

    #endregion Methods
}
