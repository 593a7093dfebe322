/*
 * Lets the user pick the target server, target name and options of a move-database task, writing
 * each choice straight into the task object it was given. The constructor keeps that reference,
 * turns a null server list into an empty one and preselects the first server when the task names
 * none. The bound properties read through to the task and raise their own change notification on
 * set. The OK command checks for a server and a target name before the dialog may close.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using ZENSANIA.DatabaseManager.Contracts.Model;
using ZENSANIA.DatabaseManager.Contracts.Model.Tasks;
using ZENSANIA.DatabaseManager.Dialogs;
using ZENSANIA.DatabaseManager.Mvvm;

namespace ZENSANIA.DatabaseManager.ViewModel.Dialog;

/// <summary>
/// Edits the move task in place: the target server, the database name there and the options.
/// </summary>
public class MoveDatabaseToServerDialogViewModel : ViewModelBase
{
    private RelayCommand<CancelEventArgs> _okButtonCommand;

    /// <summary>
    /// This is the caller's task itself, not a copy, so its fields change as soon as a binding sets
    /// them.
    /// </summary>
    public MoveDatabaseToServerTask Task { get; }

    /// <summary>
    /// Servers the database can be moved to (the source server is not among them).
    /// </summary>
    public List<SQLServerConnection> DestinationServers { get; }

    /// <summary>
    /// These are all declared values of the enum. Distinct drops repeats where two names share one
    /// value, and each read builds a new list.
    /// </summary>
    public List<NotificationType> NotificationTypes => Enum.GetValues<NotificationType>().Distinct().ToList();

    public SQLServerConnection SelectedDestinationServer
    {
        // The getters check for null, so the parameterless constructor, which leaves Task null,
        // yields null, false or None here.
        get => Task?.DestinationServer;
        set
        {
            Task.DestinationServer = value;
            RaisePropertyChanged(() => SelectedDestinationServer);
        }
    }

    public string DatabaseNameOnServer
    {
        get => Task?.DestinationDatabaseName;
        set
        {
            Task.DestinationDatabaseName = value;
            RaisePropertyChanged(() => DatabaseNameOnServer);
        }
    }

    public bool OverwriteExistingOnDestination
    {
        get => Task?.OverwriteExistingOnDestination == true;
        set
        {
            Task.OverwriteExistingOnDestination = value;
            RaisePropertyChanged(() => OverwriteExistingOnDestination);
        }
    }

    public bool DeleteSource
    {
        get => Task?.DeleteSource == true;
        set
        {
            Task.DeleteSource = value;
            RaisePropertyChanged(() => DeleteSource);
        }
    }

    public NotificationType SelectedNotificationType
    {
        get => Task?.NotificationType ?? NotificationType.None;
        set
        {
            Task.NotificationType = value;
            RaisePropertyChanged(() => SelectedNotificationType);
        }
    }

    public RelayCommand<CancelEventArgs> OkButtonClickCommand => _okButtonCommand ??= new RelayCommand<CancelEventArgs>(OkButtonCommand_Execute, _ => true);

    private void OkButtonCommand_Execute(CancelEventArgs args)
    {
        // Setting Cancel keeps the dialog open with the input intact.
        if (SelectedDestinationServer == null)
        {
            DXMessageBox.Show("Please select the server to move the database to.", null, MessageBoxButton.OK, MessageBoxImage.Warning);
            args.Cancel = true;
            return;
        }

        // This check is only reached once a server is chosen, so a click shows at most one
        // warning. A name of spaces alone counts as empty.
        if (string.IsNullOrWhiteSpace(DatabaseNameOnServer))
        {
            DXMessageBox.Show("Please enter the database name on the server.", null, MessageBoxButton.OK, MessageBoxImage.Warning);
            args.Cancel = true;
        }
    }

    public MoveDatabaseToServerDialogViewModel(MoveDatabaseToServerTask task, List<SQLServerConnection> destinationServers)
    {
        Task = task;
        DestinationServers = destinationServers ?? new List<SQLServerConnection>();
        // This only fills a missing server: an existing choice stays, and with an empty list it
        // stays null for the OK check to catch.
        Task.DestinationServer ??= DestinationServers.FirstOrDefault();
    }

    /// <summary>
    /// Leaves Task and DestinationServers null; only the getters' null checks cover that case.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public MoveDatabaseToServerDialogViewModel()
    {
    }
}
