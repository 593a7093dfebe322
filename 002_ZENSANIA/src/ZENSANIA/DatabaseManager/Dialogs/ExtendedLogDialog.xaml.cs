/*
 * Shows a titled message and a block of log entries in a sized window that centres on its owner
 * when one is given. The message goes into the description text block once the window has loaded,
 * while AddLogEntries fills the log text box directly.
 */
using System.Windows;
using System.Text;
using System.Collections.Generic;
using Wpf.Ui.Controls;
using WpfButton = System.Windows.Controls.Button;
using WpfTextBlock = System.Windows.Controls.TextBlock;
using WpfTextBox = System.Windows.Controls.TextBox;
using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.DatabaseManager.Controls;

namespace ZENSANIA.DatabaseManager.Dialogs;

public partial class ExtendedLogDialog : FluentWindow
{
    private readonly string _message;

    public ExtendedLogDialog(string title, string message, double height, double width, Window? owner = null)
    {
        _message = message;

        InitializeComponent();
        Title = title;
        Owner = owner;
        Height = height;
        Width = width;
        WindowStartupLocation = owner != null
            ? WindowStartupLocation.CenterOwner
            : WindowStartupLocation.CenterScreen;

        // Writing the message waits until Loaded; if no element with that automation id is found,
        // the message is not shown.
        Loaded += ExtendedLogDialog_Loaded;
    }

    private void ExtendedLogDialog_Loaded(object sender, RoutedEventArgs e)
    {
        var descriptionTextBlock = DialogControlHelper.FindByAutomationId<WpfTextBlock>(this, "DescriptionTextBlock");
        if (descriptionTextBlock != null)
        {
            descriptionTextBlock.Text = _message;
        }
    }

    public void AddLogEntries(IEnumerable<LogEntry>? logEntries)
    {
        if (logEntries == null)
            return;

        var log = new StringBuilder();
        var hasEntries = false;
        foreach (var entry in logEntries)
        {
            // Entries are separated by one blank line: for entries A and B the text becomes A,
            // newline, empty line, B, newline.
            if (hasEntries)
                log.AppendLine();

            log.AppendLine(entry.ToString());
            hasEntries = true;
        }

        var logTextBox = DialogControlHelper.FindByAutomationId<TextBox>(this, "LogTextBox");
        if (logTextBox != null)
        {
            // A null sequence leaves the box untouched, while an empty one shows the fallback
            // sentence.
            logTextBox.Text = hasEntries
                ? log.ToString()
                : "No log entries were returned for this connection attempt.";
        }
    }

    private void CloseButton_Click(object sender, RoutedEventArgs e)
    {
        Close();
    }
}
