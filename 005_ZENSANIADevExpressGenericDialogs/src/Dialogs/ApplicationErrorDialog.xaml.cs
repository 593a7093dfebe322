/*
 * Shows an error message in a DevExpress dialog and builds its buttons only when the window loads.
 * That late build is why button texts, TerminateApplication and AddAdditionalZipData subscribers
 * take effect even when set after construction. The Save button exists only when the event has a
 * handler; clicking it writes the error details into an ArchiveHelper archive and then lets each
 * handler add more entries before the archive is saved. In terminate mode a Close Application
 * button exits the process; otherwise an OK button closes the dialog.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using DevExpress.Xpf.Core;
using ZENSANIA.DevExpressGenericDialogs.Helper;

namespace ZENSANIA.DevExpressGenericDialogs.Dialogs;
/// <summary>
/// Interaction logic for ApplicationErrorDialog.xaml
/// </summary>
public partial class ApplicationErrorDialog
{
    public bool TerminateApplication { get; set; }
    /// <summary>
    /// Handlers receive the open archive and can add their own files before it is saved.
    /// </summary>
    public delegate void AddAdditionalZipDataArgs(ArchiveHelper archiveHelper);
    public event AddAdditionalZipDataArgs? AddAdditionalZipData;

    public string ApplicationName { get; set; } = "CrashReport";
    public string OkButtonText { get; set; } = "OK";
    public string SaveButtonText { get; set; } = "Save";
    public string CloseApplicationButtonText { get; set; } = "Close Application";
    /// <summary>
    /// Owner and startup location are set before InitializeComponent, so they apply when the window
    /// is first shown.
    /// </summary>
    public ApplicationErrorDialog(string message, bool terminateApplication = false, string? customTitle = null, Window? owner = null)
    {
        TerminateApplication = terminateApplication;
        ShowIcon = false;
        Owner = owner;
        WindowStartupLocation = WindowStartupLocation.CenterScreen;

        InitializeComponent();
        ErrorDetails.Text = message;
        // Only null keeps the XAML title; an empty string still replaces it.
        if (customTitle != null)
        {
            Title = customTitle;
        }
        if (TerminateApplication)
        {
            // The suffix is appended after InitializeComponent because the base text of ErrorText
            // comes from the XAML.
            ErrorText.Text += " The application will now be terminated. In case of further problems, contact your administrator.";
        }
    }

    private void BuildButtons()
    {
        List<SimpleButton> buttonList = new();
        // With no subscribers there is nothing extra to bundle, so no Save button is offered at
        // all.
        if (AddAdditionalZipData is not null)
        {
            SimpleButton saveCrashReportItem = new()
            {
                Content = SaveButtonText,
                Margin = new Thickness(6, 0, 0, 0)
            };
            saveCrashReportItem.Click += (sender, args) => SaveErrorDataToZip(AddAdditionalZipData);
            buttonList.Add(saveCrashReportItem);
        }
        
        if (TerminateApplication)
        {
            SimpleButton terminateApplicationButton = new()
            {
                Content = CloseApplicationButtonText,
                Margin = new Thickness(6, 0, 0, 0)
            };
            terminateApplicationButton.Click += (sender, args) =>
            {
                Environment.Exit(0);
                Close();
            };
            buttonList.Add(terminateApplicationButton);
        }
        else
        {
            SimpleButton okButton = new()
            {
                Content = OkButtonText,
                Margin = new Thickness(6, 0, 0, 0)
            };
            okButton.Click += (sender, args) => Close();
            buttonList.Add(okButton);
        }

        ButtonRow.ItemsSource = buttonList;
    }

    private void ApplicationErrorDialog_OnLoaded(object sender, RoutedEventArgs e)
    {
        BuildButtons();
    }

    /// <summary>
    /// The error details entry is written before the handlers run, so every saved archive contains
    /// it even if no handler adds anything.
    /// </summary>
    private void SaveErrorDataToZip(AddAdditionalZipDataArgs? addAdditionalZipData = null)
    {
        // The using declaration disposes the helper when the method returns, after the archive has
        // been saved.
        using var archiveHelper = new ArchiveHelper(ApplicationName);
        archiveHelper.PutTextfileInArchive(ErrorDetails.Text, "ErrorDetails");

        addAdditionalZipData?.Invoke(archiveHelper);

        archiveHelper.CloseAndSaveArchive(true);
    }
}
