using System.Diagnostics.CodeAnalysis;
using Force.DeepCloner;
using ZENSANIA.DatabaseManager.Contracts.Model;
using ZENSANIA.DatabaseManager.Mvvm;

namespace ZENSANIA.DatabaseManager.ViewModel.Dialog;

/// <summary>
/// Edits one SQL Server connection of a configuration. An existing connection is edited as a copy
/// with the same Id, so a cancelled dialog changes nothing in the list.
/// </summary>
public class ManageSqlConnectionDialogViewModel : ViewModelBase
{
    private SQLServerConnection _sqlConnection;

    public SQLServerConnection SqlConnection
    {
        get => _sqlConnection;
        set
        {
            _sqlConnection = value;
            RaisePropertyChanged(() => SqlConnection);
        }
    }

    /// <summary>
    /// A new connection to the local default instance with Windows authentication.
    /// </summary>
    public ManageSqlConnectionDialogViewModel()
    {
        SqlConnection = new SQLServerConnection
        {
            Name = "Local SQL Server",
            ServerAdress = "localhost",
            IntegratedSecurity = true
        };
    }

    /// <summary>
    /// Edits a copy of the connection.
    /// </summary>
    public ManageSqlConnectionDialogViewModel(SQLServerConnection sqlConnection)
    {
        SqlConnection = sqlConnection.DeepClone();
    }
}
