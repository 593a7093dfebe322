/*
 * Shows one text value in a window with copy and close buttons, and Escape also closes it.
 */
using System.Windows;
using System.Windows.Input;
using ZENSANIA.DatabaseManager.Controls;
using Wpf.Ui.Controls;

namespace ZENSANIA.DatabaseManager.View.Dialog;

public partial class ValueViewerDialog : FluentWindow
{
    public ValueViewerDialog(string columnName, string value, string? dialogTitle = null)
    {
        InitializeComponent();
        // An empty or whitespace dialogTitle falls back to the column name. For example,
        // columnName "Name" gives "Value - Name", and an empty columnName gives just "Value".
        Title = string.IsNullOrWhiteSpace(dialogTitle)
            ? (string.IsNullOrEmpty(columnName) ? "Value" : $"Value - {columnName}")
            : dialogTitle;

        // The text is filled on Loaded, when the text box can be found by its automation id, and a
        // null value shows as empty.
        Loaded += (_, _) =>
        {
            if (ValueTextBox is not null)
                ValueTextBox.Text = value ?? string.Empty;
        };
    }

    /// <summary>
    /// Looked up on every access rather than cached, and null when no such element is found.
    /// </summary>
    private TextBox? ValueTextBox => DialogControlHelper.FindByAutomationId<TextBox>(this, "ValueTextBox");

    protected override void OnKeyDown(KeyEventArgs e)
    {
        if (e.Key == Key.Escape)
        {
            Close();
            e.Handled = true;
        }
        else
        {
            base.OnKeyDown(e);
        }
    }

    private void CopyButton_OnClick(object sender, RoutedEventArgs e)
    {
        // Empty text copies nothing, so the clipboard keeps its contents.
        if (!string.IsNullOrEmpty(ValueTextBox!.Text))
        {
            Clipboard.SetText(ValueTextBox!.Text);
        }
    }

    private void CloseButton_OnClick(object sender, RoutedEventArgs e)
    {
        Close();
    }
}
