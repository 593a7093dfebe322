using ZENSANIA.DatabaseManager.Contracts.Model;
using ZENSANIA.DatabaseManager.Contracts.Model.Tasks;
using ZENSANIA.DatabaseManager.Dialogs.Model;
using ZENSANIA.DatabaseManager.Dialogs.Showing;
using ZENSANIA.DatabaseManager.Helper;
using ZENSANIA.DatabaseManager.Helper.Translation;
using ZENSANIA.DatabaseManager.ViewModel.EmailInfo;
using ZENSANIA.DatabaseManager.ViewModel.Servers;
using ZENSANIA.DatabaseManager.Windows;

namespace ZENSANIA.DatabaseManager.ViewModel.Dialog.Database;

/// <summary>
/// Dialog model for a drop-database task that also supplies the email targets for its notification.
/// </summary>
public class DropDatabaseDialogViewModel : EditDialogViewModelBase<DropDatabaseTask>, IEmailDestinationsViewModel
{
}
