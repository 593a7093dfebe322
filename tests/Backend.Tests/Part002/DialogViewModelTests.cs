using ZENSANIA.DatabaseManager.Contracts.Model;
using ZENSANIA.DatabaseManager.Mvvm;
using ZENSANIA.DatabaseManager.ViewModel.Dialog;
using ZENSANIA.DataTransfer.DTO.Common;

namespace Backend.Tests.Part002;

/// <summary>
/// The logic of the dialogs that needs no window: editing a result cell, the restore dialog's
/// naming of several backups, and the messenger that tells the ribbon about cleared selections.
/// </summary>
public class DialogViewModelTests
{
    /// <summary>
    /// Builds the dialog for a nvarchar "Name" cell holding "Smith". Every RequestClose result is
    /// added to closed in order, so a test sees both whether and how the dialog closed.
    /// </summary>
    private static EditCellDialogViewModel EditCell(bool nullable, Func<string, OperationResult> update, out List<bool> closed)
    {
        var results = new List<bool>();
        var viewModel = new EditCellDialogViewModel("Customers", "Name", "nvarchar", nullable, false, "Smith", update);
        viewModel.RequestClose += results.Add;
        closed = results;
        return viewModel;
    }

    [Fact]
    public void Saving_a_cell_hands_a_quoted_literal_to_the_update_and_closes()
    {
        var literals = new List<string>();
        var viewModel = EditCell(true, literal => { literals.Add(literal); return new OperationResult(); }, out var closed);
        Assert.Equal("Smith", viewModel.ValueText);

        viewModel.ValueText = "O'Brien";
        viewModel.SaveCommand.Execute(null);
        viewModel.SetToNull = true;
        viewModel.SaveCommand.Execute(null);

        // The single quote is doubled and nvarchar gets the N prefix. SetToNull gives the bare
        // keyword NULL, whatever ValueText still holds.
        Assert.Equal(["N'O''Brien'", "NULL"], literals);
        Assert.Equal([true, true], closed);
    }

    [Fact]
    public void A_cell_that_cannot_be_saved_keeps_the_dialog_open_with_the_error()
    {
        int calls = 0;
        // On a non-nullable column, NULL is refused before the update delegate runs, so calls
        // stays 0 and the dialog stays open.
        var notNull = EditCell(false, _ => { calls++; return new OperationResult(); }, out var closedNotNull);
        notNull.SetToNull = true;
        notNull.SaveCommand.Execute(null);
        Assert.Equal(0, calls);
        Assert.True(notNull.HasError);
        Assert.Empty(closedNotNull);

        var failing = EditCell(true, _ => new OperationResult(false, "Conversion failed"), out var closedFailing);
        failing.SaveCommand.Execute(null);
        // StartsWith, because the dialog may add text after the update's message.
        Assert.StartsWith("Conversion failed", failing.ErrorMessage);
        Assert.Empty(closedFailing);

        failing.CancelCommand.Execute(null);
        // Cancel closes with false, the only close after the two failed saves.
        Assert.Equal([false], closedFailing);
    }

    [Fact]
    public void Several_backup_files_are_restored_under_the_file_name_placeholder()
    {
        var server = new SQLServerConnection { Name = "Local", ServerAdress = "localhost" };
        var configuration = new Configuration { DefaultEmailAdresses = ["ops@example.invalid"] };
        configuration.SQLServerConnections.Add(server);

        var several = new RestoreDatabaseDialogViewModel(
            [new ManagedFile(Path.Combine("backups", "a.bak")), new ManagedFile(Path.Combine("backups", "b.zip"))], null, server, configuration);
        var single = new RestoreDatabaseDialogViewModel([new ManagedFile(Path.Combine("backups", "sales.bak"))], null, server, configuration);

        // With several files the name is the placeholder. A single file takes its file name
        // without extension ("sales.bak" gives "sales").
        Assert.Equal("[BackupFileName]", several.DatabaseNameOnServer);
        Assert.Equal("Restore [BackupFileName]", several.TaskDescription);
        // The password field shows for the set that includes b.zip and not for the single .bak.
        Assert.True(several.PasswordFieldVisible);
        Assert.True(several.ServerIsLocal);
        Assert.Same(server, several.SqlServers.Single());
        Assert.Equal("sales", single.DatabaseNameOnServer);
        Assert.False(single.PasswordFieldVisible);
    }

    [Fact]
    public void A_cleared_selection_reaches_the_listeners()
    {
        var messenger = new Messenger();
        var received = new List<SqlDatabase>();
        var recipient = new object();
        messenger.Register<SqlDatabase>(recipient, received.Add);

        messenger.Send(new SqlDatabase { Name = "db" });
        // A null message must still be delivered, because it tells listeners the selection was
        // cleared.
        messenger.Send<SqlDatabase>(null);

        Assert.Equal(2, received.Count);
        Assert.Null(received[1]);
    }
}
