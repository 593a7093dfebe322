using Dapper;
using ZENSANIA.DatabaseManager.Contracts;
using ZENSANIA.DatabaseManager.Contracts.GrantsMaintenance.Adldap;
using ZENSANIA.DatabaseManager.Contracts.GrantsMaintenance.SqlServer;
using ZENSANIA.DatabaseManager.Contracts.GrantsMaintenance.Table;
using ZENSANIA.DatabaseManager.Contracts.Model;
using ZENSANIA.DatabaseManager.Mvvm;
using ZENSANIA.DatabaseManager.ViewModel.DragdropPageViewModel;
using ZENSANIA.DatabaseManager.ViewModel.Report.Controls;

namespace ZENSANIA.DatabaseManager.ViewModel.Administration;

/// <summary>
/// Model for administering users and their rights.
/// </summary>
public class UserAdministrationViewModel : ViewModelBase
{
}
