using Dapper;
using ZENSANIA.DatabaseManager.Contracts;
using ZENSANIA.DatabaseManager.Contracts.GrantsMaintenance.Adldap;
using ZENSANIA.DatabaseManager.Contracts.GrantsMaintenance.SqlServer;
using ZENSANIA.DatabaseManager.Contracts.GrantsMaintenance.Table;
using ZENSANIA.DatabaseManager.Mvvm;
using ZENSANIA.DatabaseManager.ViewModel.DragdropPageViewModel;
using ZENSANIA.DatabaseManager.Views;
using ZENSANIA.DatabaseManager.Views.Controls;

namespace ZENSANIA.DatabaseManager.ViewModel.Administration;

/// <summary>
/// Model for administering user groups.
/// </summary>
public class GroupAdministrationViewModel : ViewModelBase
{
}
