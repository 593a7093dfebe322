/*
 * Backs the server list. It holds the configurations shared with StaticAppSettings, keeps the
 * selected configuration's id in the UI state store, and polls the selected server's worker
 * status, sending each result through the messenger. Setting SelectedConfiguration broadcasts it
 * and restarts polling. Each timer tick starts a background status request unless one is still
 * running, and the request clears _onlinestatusTask when it ends. Configuration commands come from
 * the ribbon view model. The destination path methods edit the selected configuration's path list:
 * add and remove save the settings, and add, remove and move refresh the file tree.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Forms;
using ZENSANIA.DatabaseManager.Helper;
using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.DataTransfer;
using ZENSANIA.DatabaseManager.Model;
using ZENSANIA.DatabaseManager.Mvvm;
using ZENSANIA.DatabaseManager.Dialogs;
using MessageBox = System.Windows.MessageBox;
using ZENSANIA.DatabaseManager.Contracts.Model;
using ConfigurationWorkerStatus = ZENSANIA.DatabaseManager.Contracts.Model.ConfigurationWorkerStatus;
using Timer = System.Windows.Forms.Timer;

namespace ZENSANIA.DatabaseManager.ViewModel;

public class ServersGridViewModel : ViewModelBase
{
    /// <summary>
    /// These commands are read from MainRibbonPage on every get; this class keeps no copy.
    /// </summary>
    public RelayCommand AddConfiguration => _locator.MainRibbonPage.AddConfiguration;

    public RelayCommand EditConfiguration => _locator.MainRibbonPage.EditConfiguration;

    public RelayCommand DeleteConfiguration => _locator.MainRibbonPage.DeleteConfiguration;

    public RelayCommand<string> MoveServerConnection => _locator.MainRibbonPage.MoveServerConnection;

    public RelayCommand DuplicateConfiguration => _locator.MainRibbonPage.DuplicateConfiguration;

    public RelayCommand ImportConfiguration => _locator.MainRibbonPage.ImportConfiguration;

    public RelayCommand ExportConfiguration => _locator.MainRibbonPage.ExportConfiguration;

    private Task _onlinestatusTask;
    private Timer _refreshTimer;

    /// <summary>
    /// Each access creates a new ViewModelLocator, so the view models it returns are looked up
    /// fresh every time.
    /// </summary>
    private ViewModelLocator _locator => new();

    private ObservableCollection<Configuration> _configurationsList;
    /// <summary>
    /// The setter puts the collection into StaticAppSettings and reassigns it whenever items
    /// change. The handler reads the field, so a handler left on an earlier collection also assigns
    /// the current one.
    /// </summary>
    public ObservableCollection<Configuration> ConfigurationsList
    {
        get => _configurationsList;
        set
        {
            _configurationsList = value;
            StaticAppSettings.Settings.Servers = _configurationsList;
            _configurationsList.CollectionChanged += (sender, args) =>
            {
                StaticAppSettings.Settings.Servers = _configurationsList;
            };
            RaisePropertyChanged(() => ConfigurationsList);
        }
    }

    private Configuration _selectedConfiguration;
    /// <summary>
    /// The setter has no equality check, so every assignment, even of the same item, saves the id,
    /// broadcasts and restarts polling.
    /// </summary>
    public Configuration SelectedConfiguration
    {
        get => _selectedConfiguration;
        set
        {
            _selectedConfiguration = value;
            RaisePropertyChanged(() => SelectedConfiguration);
            
            // A null selection clears the stored id only when the list has items; with an empty
            // list the earlier id stays stored.
            if (value != null)
            {
                _locator.UiState.SetValue(UiStateArea.MainWindow, "SelectedConfigurationId", value.Id.ToString());
            }
            else if (ConfigurationsList != null && ConfigurationsList.Any())
            {
                _locator.UiState.SetValue(UiStateArea.MainWindow, "SelectedConfigurationId", null);
            }

            // Listeners for Configuration messages receive the new selection, which can be null.
            MessengerInstance.Send(_selectedConfiguration);
            StartRefreshingStatus();
        }
    }

    private int _serverProgressPercent;
    public int ServerProgressPercent
    {
        get => _serverProgressPercent;
        set
        {
            _serverProgressPercent = value;
            RaisePropertyChanged(() => ServerProgressPercent);
        }
    }

    private string _activeTaskDescription;
    public string ActiveTaskDescription
    {
        get => _activeTaskDescription;
        set
        {
            _activeTaskDescription = value;
            RaisePropertyChanged(() => ActiveTaskDescription);
        }
    }

    private string _tasksInQueue;
    public string TasksInQueue
    {
        get => _tasksInQueue;
        set
        {
            _tasksInQueue = value;
            RaisePropertyChanged(() => TasksInQueue);
        }
    }

    /// <summary>
    /// Each call replaces the timer and stops the old one first, so only one timer ticks. The
    /// interval is 200 ms for a local host and 1500 ms otherwise, including when nothing is
    /// selected. A Windows Forms timer raises Tick on the thread that created it.
    /// </summary>
    public void StartRefreshingStatus()
    {
        _refreshTimer?.Stop();

        _refreshTimer = new Timer
        {
            Interval = SelectedConfiguration?.IsLocalHost ?? false ? 200 : 1500
        };
        _refreshTimer.Tick += (sender, args) =>
        {
            // A tick is skipped while a status request is still running, so slow servers do not
            // pile up requests. A cleared or finished task lets the next tick start a new request.
            if (_onlinestatusTask == null || _onlinestatusTask.IsCompleted)
            {
                // The task reads SelectedConfiguration when it runs, so a selection change between
                // ticks is picked up.
                _onlinestatusTask = Task.Factory.StartNew(() => GetServerStatus(SelectedConfiguration));
            }
        };
        _refreshTimer.Start();
    }

    /// <summary>
    /// Ticks stay off until StartRefreshingStatus runs again, for example on a new selection.
    /// </summary>
    public void StopRefreshingStatus()
    {
        _refreshTimer?.Stop();
        _refreshTimer = null;
    }

    public ServersGridViewModel()
    {
        ConfigurationsList = StaticAppSettings.Settings?.Servers ?? new ObservableCollection<Configuration>();

        // Restore the persisted selection from a previous session, if any
        Guid savedConfigId;
        // A saved id that is no longer in the list falls back to the first configuration, or null
        // when the list is empty.
        if (System.Guid.TryParse(_locator.UiState.GetValue(UiStateArea.MainWindow, "SelectedConfigurationId"), out savedConfigId))
        {
            var byId = ConfigurationsList.FirstOrDefault(x => x.Id == savedConfigId);
            SelectedConfiguration = byId ?? ConfigurationsList.FirstOrDefault();
        }
        else
        {
            // With no saved id, the startup connection from the settings is used. If its id is not
            // in the list, the selection becomes null.
            StaticAppSettings.TempSelectedServer = StaticAppSettings.Settings?.SelectedConnectionAtStartup;
            SelectedConfiguration = StaticAppSettings.TempSelectedServer != null
                ? ConfigurationsList.FirstOrDefault(x => x.Id == StaticAppSettings.TempSelectedServer)
                : ConfigurationsList.FirstOrDefault();
        }
    }

    /// <summary>
    /// Runs on a pool thread started by the timer tick. A null configuration sends no message and
    /// only clears the task, so the next tick can try again.
    /// </summary>
    private void GetServerStatus(Configuration selectedConfiguration)
    {
        if (selectedConfiguration == null)
        {
            _onlinestatusTask = null;
            return;
        }
        try
        {
            // A failed reply is turned into an exception and handled by the catch below.
            var backendClient = new BackendClient(selectedConfiguration.ServerAdress,
                                                  selectedConfiguration.IsLocalHost);
            var statusReply = backendClient.GetServerStatus(out var data);
            if (!statusReply.Successful)
                throw statusReply.GetException();

            ConfigurationWorkerStatus configurationWorkerStatus = null;
            // When no data comes back, nothing is deserialized and an empty status is sent.
            if (data != null && data.Length > 0)
            {
                // The status payload is MessagePack with LZ4 compression; a failed decode is
                // thrown and ends in the catch.
                var result = ZENSANIA.SerializeHelper.Serializers.BinarySerializer.Deserialize<ConfigurationWorkerStatus>(data, ZENSANIA.SerializeHelper.Model.BinarySerializeMethod.MessagePackLz4);
                if (!result.Successful)
                {
                    throw result.GetException() ?? new Exception(result.ToString());
                }
                configurationWorkerStatus = result.Value;
            }

            //SendMessage
            MessengerInstance.Send(configurationWorkerStatus ?? new ConfigurationWorkerStatus());

            // When no task is active and none is waiting, polling stops for a local host only; a
            // remote server keeps being polled. A later selection starts polling again.
            if (configurationWorkerStatus?.ActiveTask == null &&
                (configurationWorkerStatus?.TaskWaiting == null || configurationWorkerStatus.TaskWaiting.Count == 0))
            {
                    if (SelectedConfiguration.IsLocalHost)
                        StopRefreshingStatus();
            }

        }
        catch (Exception ex)
        {
            // An empty status is broadcast on any error, so listeners clear their display instead
            // of keeping stale values.
            System.Console.WriteLine(ex.Message);
            //SendMessage
            MessengerInstance.Send(new ConfigurationWorkerStatus());
        }

        // Reached both after success and after the catch, so the next tick can start a new
        // request.
        _onlinestatusTask = null;
    }

    /// <summary>
    /// A path is a duplicate when an existing FilePath equals the new FullPath; the user is told
    /// and nothing is added.
    /// </summary>
    public void AddDestinationPath(DestinationPath destinationPath)
    {
        if (SelectedConfiguration?.DestinationPaths?.Select(x => x.FilePath).Contains(destinationPath.FullPath) == true)
        {
            DXMessageBox.Show("Destination path already exists and can only be added once!", "Already exists",
                            System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
            return;
        }
        // A configuration without paths gets its list created here before the first add.
        if (SelectedConfiguration != null && SelectedConfiguration.DestinationPaths == null)
            SelectedConfiguration.DestinationPaths = new List<DestinationPath>();
        
        SelectedConfiguration?.DestinationPaths?.Add(destinationPath);
        StaticAppSettings.SaveSettings();
        _locator.FilesTree.RefreshFiles();
    }

    public void UpdateDestinationPath(DestinationPath destinationPath)
    {
        // An unknown id (a path the server reported, not one of the configuration) changes
        // nothing. Unlike add, remove and move, this method does not save settings or refresh the
        // file tree.
        var index = SelectedConfiguration.DestinationPaths.FindIndex(path => path.Id == destinationPath.Id);
        if (index >= 0)
            SelectedConfiguration.DestinationPaths[index] = destinationPath;
    }

    /// <summary>
    /// Removes the first path with this id, then saves the settings and refreshes the file tree.
    /// </summary>
    public void RemoveDestinationPath(Guid destinationPathId)
    {
        var path = SelectedConfiguration.DestinationPaths.FirstOrDefault(x => x.Id == destinationPathId);
        SelectedConfiguration.DestinationPaths.Remove(path);
        StaticAppSettings.SaveSettings();
        _locator.FilesTree.RefreshFiles();
    }

    /// <summary>
    /// Removing the path and then inserting it shifts it by one. For example, with [A,B,C], moving
    /// B down gives index 1; after removal the list is [A,C], and inserting at 2 gives [A,C,B].
    /// Moving A up returns because its index is 0. Unlike add and remove, this method does not save
    /// the settings.
    /// </summary>
    public void MoveDestinationPath(Guid? destinationPath, bool moveUp)
    {
        var path = SelectedConfiguration.DestinationPaths.FirstOrDefault(x => x.Id == destinationPath);
        var index = SelectedConfiguration.DestinationPaths.IndexOf(path);

        if (moveUp && index <= 0)
            return;
        if (!moveUp && index >= SelectedConfiguration.DestinationPaths.Count - 1)
            return;

        SelectedConfiguration.DestinationPaths.Remove(path);
        SelectedConfiguration.DestinationPaths.Insert(moveUp ? index - 1 : index + 1, path);
        _locator.FilesTree.RefreshFiles();
    }
}
