/*
 * Declares RibbonConfigurationPageViewModel, a view model derived from ViewModelBase whose body
 * declares nothing of its own.
 */
using System.Windows;
using DrivetoDrive;
using DrivetoDriveControl.Translation;
using ZENSANIA.DatabaseManager;
using ZENSANIA.DatabaseManager.Contracts;
using ZENSANIA.DatabaseManager.Contracts.Model;
using ZENSANIA.DatabaseManager.Helper.ExchangeAdministration;
using ZENSANIA.DatabaseManager.Helper.Translation;
using ZENSANIA.DatabaseManager.Mvvm;
using ZENSANIA.DatabaseManager.Views.Dialogs;
using ZENSANIA.FileManagementHelper;
using ZENSANIA.HotkeyHelper;
using ZENSANIA.PowerShellHelper;
using ExchangeAdministration.Dialog;
using ExchangeAdministration.DialogContent;
using ExchangeAdministration.DialogViewModels;
using ExchangeAdministration.Factories;
using ExchangeAdministration.Helpers;
using ExchangeAdministration.Helpers.ExchangeAdmin;
using ExchangeAdministration.Model;
using ExchangeAdministration.Model.Ribbon;
using ExchangeAdministration.Properties;
using ExchangeAdministration.Sections;
using ExchangeAdministration.Views.Secctions;
using Wpf.Ui.Controls;
using Button = Wpf.Ui.Controls.Button;

namespace ExchangeAdministration;

/// <summary>
/// The class body is empty and holds no state, commands or methods, so anything bound to an
/// instance of this type resolves to members of ViewModelBase.
/// </summary>
public class RibbonConfigurationPageViewModel : ViewModelBase
{
}
