using System.Windows;
using System.Windows.Controls;
using DrivetoDrive;
using ZENSANIA.DatabaseManager.Contracts.Model.UserRights;
using ZENSANIA.DatabaseManager.Views.Dialogs;
using ZENSANIA.FileManagementHelper.View;
using ExchangeAdministration.Common;
using ZENSANIA.DatabaseManager.Contracts;
using ExchangeAdministration.Logger;

namespace ExchangeAdministration;

public partial class SearchMailenableUsernameControl
{
}
