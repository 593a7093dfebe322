/*
 * Two actions on a selected task grid row. ShowJsonAndTaskType builds a plain-text summary of the
 * row and puts it on the clipboard. It hides user lines that don't fit the task's state and adds
 * database or VM lines only for matching task types. ShowObsoleteTasks fills NewTasks, inside a
 * waiting message box, with the tasks BackendClient.GetObsoleteTasks returns for the selected task
 * id. It then shows them in a modal UserTaskAdministrationWindow.
 */
using System.Windows;
using ZENSANIA.DatabaseManager.Contracts.Model;
using ZENSANIA.DatabaseManager.Contracts.Model.Tasks;
using ZENSANIA.DatabaseManager.Helper;
using ZENSANIA.DatabaseManager.Helper.Showing;
using ZENSANIA.DatabaseManager.Helper.Translation;
using ZENSANIA.DatabaseManager.Mvvm;
using ZENSANIA.DatabaseManager.ViewModel.Dialog;
using ZENSANIA.DatabaseManager.ViewModel.MessageBoxViewModels;
using ZENSANIA.DatabaseManager.ViewModel.Servers;
using ZENSANIA.DatabaseManager.Views.StartPageItems.Controls;
using TaskStatus = ZENSANIA.DatabaseManager.Contracts.Model.TaskState;

namespace ZENSANIA.DatabaseManager.ViewModel.Tasks;

public partial class TaskAdministrationPageViewModel
{
    /// <summary>
    /// The output order is header, server, creator, executor, finisher, databases, VM and finally
    /// status, with each line ending in Environment.NewLine. For example, queued task 7 named
    /// Nightly yields Task (7) - 'Nightly', then the server line, then the creator if one is set,
    /// then the status line.
    /// </summary>
    private void ShowJsonAndTaskType(TaskGridRow uri)
    {
        string taskState = $"{TranslationSource.Instance["Status"]}: {uri.SelectedValue(x => x.TaskState).ToString()}{Environment.NewLine}";

        // Each user line is empty when its username is null, so an absent user leaves no empty
        // label.
        string createdByUser = uri.SelectedValue(x => x.Task_CreatingUsername) == null
                                   ? string.Empty
                                   : $"{TranslationSource.Instance["Erstellungs-Benutzer"]}: {uri.SelectedValue(x => x.Task_CreatingUsername)}{Environment.NewLine}";

        string executedByUser = uri.SelectedValue(x => x.ExecutingUsername) == null
                                    ? string.Empty
                                    : $"{TranslationSource.Instance["Ausführungs-Benutzer"]}: {uri.SelectedValue(x => x.ExecutingUsername)}{Environment.NewLine}";

        string finishedByUser = uri.SelectedValue(x => x.FinishedByUsername) == null
                                    ? string.Empty
                                    : $"{TranslationSource.Instance["Beendet von"]}: {uri.SelectedValue(x => x.FinishedByUsername)}{Environment.NewLine}";

        // State filters: Queued drops the executor and finisher, and Running drops the finisher.
        // Finished, SuccessfulWithInfos, SuccessfulWithWarning and Error drop the creator and
        // executor, keeping only the finisher.
        if (uri.SelectedValue(x => x.TaskState) == TaskStatus.Queued)
        {
            executedByUser = string.Empty;
            finishedByUser = string.Empty;
        }

        if (uri.SelectedValue(x => x.TaskState) == TaskStatus.Running)
        {
            finishedByUser = string.Empty;
        }

        if (uri.SelectedValue(x => x.TaskState) == TaskStatus.Finished || uri.SelectedValue(x => x.TaskState) == TaskStatus.SuccessfulWithInfos ||
            uri.SelectedValue(x => x.TaskState) == TaskStatus.SuccessfulWithWarning || uri.SelectedValue(x => x.TaskState) == TaskStatus.Error)
        {
            executedByUser = createdByUser = string.Empty;
        }

        string databasename = string.Empty;

        // Only the listed task types get the Dest_Database line; all other types, including
        // DtoDtask, leave it out.
        if (uri.SelectedValue(x => x.Task_Type) == TaskType.Attach || uri.SelectedValue(x => x.Task_Type) == TaskType.Undetach || uri.SelectedValue(x => x.Task_Type) == TaskType.ReDetachOrShrink ||
            uri.SelectedValue(x => x.Task_Type) == TaskType.ChangeOwner || uri.SelectedValue(x => x.Task_Type) == TaskType.Restore || uri.SelectedValue(x => x.Task_Type) == TaskType.DropDatabase ||
            uri.SelectedValue(x => x.Task_Type) == TaskType.Maintenance_Adhoc || uri.SelectedValue(x => x.Task_Type) == TaskType.Convert || uri.SelectedValue(x => x.Task_Type) == TaskType.CopyDatabase ||
            uri.SelectedValue(x => x.Task_Type) == TaskType.SwitchSourceDb || uri.SelectedValue(x => x.Task_Type) == TaskType.P2VxUpdate || uri.SelectedValue(x => x.Task_Type) == TaskType.CopyLogins ||
            uri.SelectedValue(x => x.Task_Type) == TaskType.Truncating || uri.SelectedValue(x => x.Task_Type) == TaskType.CreateLogInUser || uri.SelectedValue(x => x.Task_Type) == TaskType.RenameDatabase ||
            uri.SelectedValue(x => x.Task_Type) == TaskType.SqlVersionindependentRestore || uri.SelectedValue(x => x.Task_Type) == TaskType.CreateCsv || uri.SelectedValue(x => x.Task_Type) == TaskType.AddLogin)
        {
            databasename = $"{TranslationSource.Instance["Datenbanken"]}: {uri.SelectedValue(x => x.Dest_Database)}{Environment.NewLine}";
        }

        string dtoDtasks = string.Empty;

        // CreateVm and RenameVm show the single VmName, while every other DtoD task type shows
        // VmNames.
        if (uri.SelectedValue(x => x.Task_Type) == TaskType.DtoDtask)
        {
            dtoDtasks = uri.SelectedValue(x => x.DtoD_Task) == DrivetoDriveTaskType.CreateVm || uri.SelectedValue(x => x.DtoD_Task) == DrivetoDriveTaskType.RenameVm
                            ? $"VM: {uri.SelectedValue(x => x.VmName)}{Environment.NewLine}"
                            : $"VM: {uri.SelectedValue(x => x.VmNames)}{Environment.NewLine}";
        }

        string message = $"Task ({uri.SelectedValue(x => x.TaskId)}) - '{uri.SelectedValue(x => x.Task_Description)}'{Environment.NewLine}" +
                         $"{TranslationSource.Instance["Benutzter Server"]}: {uri.SelectedValue(x => x.ServerName)}{Environment.NewLine}" + createdByUser + executedByUser +
                         finishedByUser + databasename + dtoDtasks + taskState;

        // The summary is copied to the clipboard rather than displayed, and it replaces any text
        // the clipboard held.
        Clipboard.SetText(message);
    }

    /// <summary>
    /// Zeigt eine GridBox von allen abhängigen Tasks zum ausgewählten Task in einem separaten Fenster an.
    /// </summary>
    private void ShowObsoleteTasks(TaskGridRow? selectedItem)
    {
        WaitingMessageBoxViewModel messageBoxViewModel = new WaitingMessageBoxViewModel(TranslationSource);

        messageBoxViewModel.RunAction(
            async () =>
            {
                // Clearing first keeps rows from an earlier call out of the list. With no selected
                // row, NewTasks stays empty.
                NewTasks.Clear();

                if (selectedItem != null)
                {
                    foreach (TaskGridRow item in BackendClient.GetObsoleteTasks(selectedItem.Data.TaskId))
                    {
                        NewTasks.Add(item);
                    }
                }
            });

        // The window receives NewTasks, the string AbhängigeTasks and two false flags. ShowDialog
        // blocks until the window is closed.
        UserTaskAdministrationWindow taskAdministrationWindow = new UserTaskAdministrationWindow(new UserTaskAdministrationViewModel(TranslationSource, "AbhängigeTasks", NewTasks, false, false));

        taskAdministrationWindow.ShowDialog();
    }

    private void ShowNewtHistoryTask()
    {
    }
}
