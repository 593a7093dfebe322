/*
 * OK and Cancel set DialogResult, which closes a window shown with ShowDialog and returns true or
 * false to the caller.
 */
using System.Windows;
using Wpf.Ui.Controls;

namespace ZENSANIA.DatabaseManager.View.Dialog;

public partial class SettingsDialog : FluentWindow
{
    public SettingsDialog()
    {
        InitializeComponent();
    }

    private void CancelButton_Click(object sender, RoutedEventArgs e)
    {
        DialogResult = false;
    }

    private void OkButton_Click(object sender, RoutedEventArgs e)
    {
        DialogResult = true;
    }
}
