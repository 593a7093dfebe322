using System.Windows;
using ZENSANIA.DatabaseManager.Dialogs;

namespace ZENSANIA.DatabaseManager.Helper;

/// <summary>
///     Short forms of the message dialogs.
/// </summary>
public static class DialogHelper
{
    /// <summary>
    ///     Shows an error message with an OK button.
    /// </summary>
    public static void ShowError(string message)
    {
        DXMessageBox.Show(message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
    }
}
