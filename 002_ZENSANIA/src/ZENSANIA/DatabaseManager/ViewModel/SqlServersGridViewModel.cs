/*
 * Keeps the SQL Server connection list of the selected configuration bound to a grid and remembers
 * which connection is selected. The list is reloaded in three cases: from the servers grid's
 * selected configuration at construction, from the same source on RefreshSqlServers, and from a
 * Configuration message when the server selection changes. Each reload then calls
 * RestoreSavedSelection, which picks a connection using the id stored in UI state. Setting the
 * selection writes that id back and broadcasts the connection through the messenger, and the
 * ribbon's commands are exposed here so the grid can bind to them.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using ZENSANIA.DatabaseManager.Contracts.Model;
using ZENSANIA.DatabaseManager.Mvvm;

namespace ZENSANIA.DatabaseManager.ViewModel;

public class SqlServersGridViewModel : ViewModelBase
{
    #region member

    /// <summary>
    /// Locator instances share their view models through static fields, so this new locator reaches
    /// the same ribbon, servers grid and UI state objects as the rest of the application.
    /// </summary>
    private readonly ViewModelLocator _locator = new();

    #endregion

    #region properties

    public RelayCommand OpenServerInfo => _locator.MainRibbonPage.OpenServerInfo;

    public RelayCommand OpeneManagementStudio => _locator.MainRibbonPage.OpenSqlServerWithManagementStudio;

    public RelayCommand AddSqlConnection => _locator.MainRibbonPage.AddSqlConnection;

    public RelayCommand DeleteSqlConnection => _locator.MainRibbonPage.DeleteSqlConnection;

    public RelayCommand<string> MoveSqlConnection => _locator.MainRibbonPage.MoveSqlConnection;
    public RelayCommand ManageSqlConnection => _locator.MainRibbonPage.EditSqlConnection;

    private ObservableCollection<SQLServerConnection>? _sqlConnections;
    public ObservableCollection<SQLServerConnection>? SqlConnections
    {
        get => _sqlConnections;
        set
        {
            _sqlConnections = value;

            if (_sqlConnections != null)
            {
                // The handler captures this collection, so adding or removing rows copies it onto
                // whichever configuration is selected at the time of the change.
                _sqlConnections.CollectionChanged +=
                    (_, _) =>
                    {
                        if (_locator.ServersGrid.SelectedConfiguration != null)
                            _locator.ServersGrid.SelectedConfiguration.SQLServerConnections = value;
                    };
            }

            RaisePropertyChanged(() => SqlConnections);
        }
    }

    private SQLServerConnection? _selectedSqlConnection;
    public SQLServerConnection? SelectedSqlConnection
    {
        get => _selectedSqlConnection;
        set
        {
            _selectedSqlConnection = value;
            RaisePropertyChanged(() => SelectedSqlConnection);

            // A null selection clears the saved id only when connections exist; with a null or
            // empty list the id is kept, so returning to a configuration that holds it can restore
            // it.
            if (value != null)
            {
                _locator.UiState.SetValue(UiStateArea.Servers, "SelectedSqlConnectionId", value.Id.ToString());
            } else if (SqlConnections != null && SqlConnections.Any())
            {
                _locator.UiState.SetValue(UiStateArea.Servers, "SelectedSqlConnectionId", null);
            }

            // Sent for null as well, so listeners learn that the selection was cleared.
            MessengerInstance.Send(value);
        }
    }

    private string? _searchText;
    public string? SearchText
    {
        get => _searchText;
        set
        {
            _searchText = value;
            RaisePropertyChanged(() => SearchText);
        }
    }

    #endregion

    #region constructor

    public SqlServersGridViewModel()
    {
        SqlConnections = _locator.ServersGrid.SelectedConfiguration?.SQLServerConnections;
        MessengerInstance.Register<Configuration>(this, ServerSelectionChanged);
        RestoreSavedSelection();
    }

    #endregion

    #region methods

    public void RefreshSqlServers()
    {
        SqlConnections = _locator.ServersGrid.SelectedConfiguration?.SQLServerConnections;
        RestoreSavedSelection();
    }

    private void ServerSelectionChanged(Configuration? configuration)
    {
        // Gives an empty collection rather than null when the message carries no configuration.
        SqlConnections = configuration?.SQLServerConnections ?? [];
        RestoreSavedSelection();
    }

    #endregion

    #region restore

    private void RestoreSavedSelection()
    {
        // Missing or unparsable stored text yields null, because Guid.TryParse fails on it.
        var savedConnId = Guid.TryParse(_locator.UiState.GetValue(UiStateArea.Servers, "SelectedSqlConnectionId"), out var parsedConnId) ? parsedConnId : (Guid?)null;

        // Example: with connections A and B, a saved id matching B selects B, a saved id matching
        // neither selects A, and no saved id also selects A; a null or empty list selects null.
        SelectedSqlConnection = savedConnId is not null
            ? SqlConnections?.FirstOrDefault(x => x.Id == savedConnId.Value) ?? SqlConnections?.FirstOrDefault()
            : SqlConnections?.FirstOrDefault();
    }

    #endregion
}
