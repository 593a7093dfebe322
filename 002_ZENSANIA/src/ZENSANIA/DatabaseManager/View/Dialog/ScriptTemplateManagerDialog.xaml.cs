/*
 * Keeps the AvalonEdit query editor and the view model's QueryText in sync both ways, with two
 * flags so neither side's update echoes back. The view model is DataContext when it is a
 * ScriptTemplateManagerViewModel. When DataContext changes, the PropertyChanged handler and the
 * messenger registration move from the old view model to the new one. A "CloseWindow" notification
 * closes the window. On load, SQL highlighting is read from an embedded resource and the editor is
 * refreshed, and closing detaches the editor and view model handlers.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using ICSharpCode.AvalonEdit.Highlighting;
using ICSharpCode.AvalonEdit.Highlighting.Xshd;
using ZENSANIA.DatabaseManager.Mvvm;
using ZENSANIA.DatabaseManager.ViewModel.Dialog;
using Wpf.Ui.Controls;

namespace ZENSANIA.DatabaseManager.View.Dialog;

public partial class ScriptTemplateManagerDialog : FluentWindow
{
    /// <summary>
    /// True while editor text is being pushed into QueryText, so the PropertyChanged it raises does
    /// not write the same text back into the editor.
    /// </summary>
    private bool _updatingFromEditor;
    /// <summary>
    /// True while QueryText is being written into the editor, so the TextChanged that follows is
    /// not sent back to the view model.
    /// </summary>
    private bool _updatingFromViewModel;

    public ScriptTemplateManagerDialog()
    {
        InitializeComponent();

        Loaded += OnLoaded;
        Closed += OnClosed;
        DataContextChanged += OnDataContextChanged;

        QueryEditor.TextChanged += QueryEditorOnTextChanged;
    }

    private void HandleCloseMessage(NotificationMessage msg)
    {
        if (msg.Notification == "CloseWindow")
        {
            Close();
        }
    }

    private void LoadSqlSyntaxHighlighting()
    {
        try
        {
            using var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("ZENSANIA.DatabaseManager.Resources.SQL.xshd");
            // If the resource is not embedded, the editor keeps plain text.
            if (stream == null)
            {
                return;
            }

            using var reader = new System.Xml.XmlTextReader(stream);
            var highlighting = HighlightingLoader.Load(
                HighlightingLoader.LoadXshd(reader),
                HighlightingManager.Instance);
            QueryEditor.SyntaxHighlighting = highlighting;
        }
        catch (Exception)
        {
            // ignore highlighting errors; editor will still show plain text.
        }
    }

    private void OnClosed(object? sender, EventArgs e)
    {
        QueryEditor.TextChanged -= QueryEditorOnTextChanged;
        if (ViewModel is not null)
        {
            ViewModel.PropertyChanged -= ViewModelOnPropertyChanged;
        }
    }

    private void OnDataContextChanged(object? sender, DependencyPropertyChangedEventArgs e)
    {
        if (e.OldValue is ScriptTemplateManagerViewModel oldVm)
        {
            oldVm.PropertyChanged -= ViewModelOnPropertyChanged;
            // Messenger registrations are keyed on this window, so it unregisters here before
            // registering again for the new view model, leaving a single close handler.
            Messenger.Default.Unregister<NotificationMessage>(this);
        }

        if (e.NewValue is ScriptTemplateManagerViewModel vm)
        {
            vm.PropertyChanged += ViewModelOnPropertyChanged;
            Messenger.Default.Register<NotificationMessage>(this, HandleCloseMessage);
            // Covers a DataContext set after Loaded; if it is set before, OnLoaded repeats the
            // update once the editor is ready.
            UpdateEditorFromViewModel();
        }
    }

    private void OnLoaded(object? sender, RoutedEventArgs e)
    {
        LoadSqlSyntaxHighlighting();
        UpdateEditorFromViewModel();
    }

    private void QueryEditorOnTextChanged(object? sender, EventArgs e)
    {
        if (_updatingFromViewModel)
        {
            return;
        }

        var vm = ViewModel;
        if (vm is null)
        {
            return;
        }

        _updatingFromEditor = true;
        vm.QueryText = QueryEditor.Text;
        _updatingFromEditor = false;
    }

    private void ViewModelOnPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(ScriptTemplateManagerViewModel.QueryText))
        {
            UpdateEditorFromViewModel();
        }
    }

    private void UpdateEditorFromViewModel()
    {
        if (_updatingFromEditor)
        {
            return;
        }

        var vm = ViewModel;
        if (vm is null)
        {
            return;
        }

        _updatingFromViewModel = true;
        // A null QueryText shows as an empty editor.
        QueryEditor.Text = vm.QueryText ?? string.Empty;
        _updatingFromViewModel = false;
    }

    private ScriptTemplateManagerViewModel? ViewModel => DataContext as ScriptTemplateManagerViewModel;
}
