/*
 * Builds a fixed-size window that reports an exception. Its heading is the caller's description, a
 * summary line names the innermost exception, and a read-only monospaced log lists the whole
 * inner-exception chain. The footer always has a Quit button and, unless the report type is None,
 * a Save Error Report button. Quit either hands control to a QuitEvent subscriber or closes the
 * window. Saving either raises SaveErrorReportEvent for the caller to handle, or writes the same
 * log text into an archive named by ApplicationName.
 */
using Wpf.Ui.Controls;
using ZENSANIA.DatabaseManager.Dialogs.Enum;
using ZENSANIA.DevExpressGenericDialogs.Helper;
using ZENSANIA.DatabaseManager.Helper;
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Button = Wpf.Ui.Controls.Button;
using TextBlock = System.Windows.Controls.TextBlock;
using TextBox = System.Windows.Controls.TextBox;

namespace ZENSANIA.DatabaseManager.Dialogs;

public class ExceptionDialog : FluentWindow
{
    private readonly Button _quitButton;

    /// <summary>
    /// Maps true to the built-in save behaviour and false to no save button at all.
    /// </summary>
    public ExceptionDialog(Exception exception, bool saveErrorReportEnabled = true, string? customTitle = null,
        string? customDescription = null, Window? owner = null)
        : this(exception, saveErrorReportEnabled ? SaveErrorReportType.BuildInErrorReportButton : SaveErrorReportType.None, customTitle,
            customDescription, owner)
    {
    }

    public ExceptionDialog(Exception exception, SaveErrorReportType errorReportType, string? customTitle = null,
        string? customDescription = null, Window? owner = null)
    {
        Title = customTitle ?? "Unexpected Error";

        Owner = owner;
        Width = 640;
        Height = 480;
        WindowStartupLocation = owner is not null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;

        // Walks to the innermost exception. For example, an InvalidOperationException wrapping an
        // IOException is summarised with the IOException's type and message. "Unknown error"
        // appears only when the exception argument itself is null.
        Exception? root = exception;
        while (root?.InnerException is not null)
            root = root.InnerException;

        string summary = root is not null ? $"{root.GetType()} {root.Message}" : "Unknown error";

        Grid body = new();
        body.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        body.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        body.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

        TextBlock heading = new()
        {
            Text = customDescription ?? "An unexpected error occurred.",
            TextWrapping = TextWrapping.Wrap,
            Margin = new Thickness(0, 0, 0, 8),
            FontWeight = FontWeights.SemiBold
        };
        Grid.SetRow(heading, 0);
        body.Children.Add(heading);

        // Shows at most the first 200 characters of the summary. The tooltip keeps the full text.
        TextBlock snippet = new()
        {
            Text = summary.Length > 200 ? summary.Substring(0, 200) : summary,
            ToolTip = summary,
            TextWrapping = TextWrapping.Wrap,
            Margin = new Thickness(0, 0, 0, 8)
        };
        Grid.SetRow(snippet, 1);
        body.Children.Add(snippet);

        // Unlike the summary, the log covers every level of the chain, starting with the outer
        // exception.
        TextBox logBox = new()
        {
            Text = BuildExceptionLog(exception),
            IsReadOnly = true,
            TextWrapping = TextWrapping.NoWrap,
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
            HorizontalScrollBarVisibility = ScrollBarVisibility.Auto,
            FontFamily = new FontFamily("Consolas")
        };
        Grid.SetRow(logBox, 2);
        body.Children.Add(logBox);

        StackPanel footer = DialogChromeBuilder.CreateFooterPanel();
        if (errorReportType != SaveErrorReportType.None)
        {
            // The lambda captures the exception and report type, so the save handler uses the
            // values given to the constructor.
            footer.Children.Add(DialogChromeBuilder.CreateFooterButton(
                "Save Error Report", (_, _) => OnSaveError(exception, errorReportType), marginRight: 8));
        }

        // isCancel lets Escape trigger Quit. The field keeps the button so QuitButtonCustomText
        // can relabel it later.
        _quitButton = DialogChromeBuilder.CreateFooterButton("Quit", OnQuitButtonClick, isCancel: true, marginRight: 0);
        footer.Children.Add(_quitButton);

        // The body is not wrapped in a scroll viewer because the log TextBox scrolls its own
        // content.
        Content = DialogChromeBuilder.BuildWindowContent(Title, body, footer, contentRowIsStar: true,
            wrapBodyInScrollViewer: false);
        WindowThemeHelper.PrepareWindow(this);
    }

    /// <summary>
    /// Read only when a built-in report is saved, so setting it after construction still takes
    /// effect.
    /// </summary>
    public string ApplicationName { get; set; } = "ZensaniaDatabaseManager";

    /// <summary>
    /// Level 0 is the exception passed in. Each InnerException adds one level, so a two-deep chain
    /// produces the blocks "level 0" and "level 1".
    /// </summary>
    private static string BuildExceptionLog(Exception exception)
    {
        StringBuilder sb = new();
        Exception? current = exception;
        int level = 0;
        while (current is not null)
        {
            sb.AppendLine($"--- Exception level {level} ---");
            sb.AppendLine($"Type: {current.GetType()}");
            sb.AppendLine($"Message: {current.Message}");
            sb.AppendLine($"StackTrace:{Environment.NewLine}{current.StackTrace}");
            sb.AppendLine();
            current = current.InnerException;
            level++;
        }

        return sb.ToString();
    }

    public event Action<ExceptionDialog> SaveErrorReportEvent;
    public event Action<ExceptionDialog> QuitEvent;

    /// <summary>
    /// Write-only. It changes the Quit button's label but not its behaviour.
    /// </summary>
    public string QuitButtonCustomText
    {
        set => _quitButton.Content = value;
    }

    /// <summary>
    /// When QuitEvent has subscribers, this handler does not close the window; closing is left to
    /// the subscriber.
    /// </summary>
    private void OnQuitButtonClick(object sender, RoutedEventArgs e)
    {
        if (QuitEvent is not null)
            QuitEvent.Invoke(this);
        else
            Close();
    }

    private void OnSaveError(Exception exception, SaveErrorReportType errorReportType)
    {
        // This handler is reachable only when the type is not None. DelegateErrorReportButton
        // leaves saving to the event's subscribers, and any other type writes the archive here.
        if (errorReportType == SaveErrorReportType.DelegateErrorReportButton)
        {
            SaveErrorReportEvent?.Invoke(this);
        }
        else
        {
            using ArchiveHelper archiveHelper = new(ApplicationName);
            archiveHelper.PutTextfileInArchive(BuildExceptionLog(exception), "Exception");
            archiveHelper.CloseAndSaveArchive(true);
        }
    }
}
