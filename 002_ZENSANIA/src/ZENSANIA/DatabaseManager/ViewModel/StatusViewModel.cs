/*
 * Mirrors the configuration worker's status for display. Each ConfigurationWorkerStatus message
 * goes to ServerStatusChanged, which stores it and then, through ThreadingHelper.InvokeIfRequired,
 * derives the active task's description, progress, log and state plus the queued count. Setting
 * QueuedTaskCount in turn fills the queue description and the button text. Two commands open a
 * dialog listing finished or queued tasks, and their availability is refreshed after every update
 * so bound buttons follow the current lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ZENSANIA.DatabaseManager.Contracts.Interface;
using ZENSANIA.DatabaseManager.Contracts.Model;
using ZENSANIA.DatabaseManager.Helper;
using ZENSANIA.DatabaseManager.Mvvm;
using ZENSANIA.DatabaseManager.View.Dialog;

namespace ZENSANIA.DatabaseManager.ViewModel;

public class StatusViewModel : ViewModelBase
{
    #region properties

    private ConfigurationWorkerStatus? _currentStatus;

    public ConfigurationWorkerStatus? CurrentStatus
    {
        get => _currentStatus;
        set
        {
            _currentStatus = value;
            RaisePropertyChanged(() => CurrentStatus);
        }
    }

    private string? _activeTaskDescription;
    public string? ActiveTaskDescription
    {
        get => _activeTaskDescription;
        set
        {
            _activeTaskDescription = value;
            RaisePropertyChanged(() => ActiveTaskDescription);
        }
    }

    private double _currentTaskProgress;
    public double CurrentTaskProgress
    {
        get => _currentTaskProgress;
        set
        {
            _currentTaskProgress = value;
            RaisePropertyChanged(() => CurrentTaskProgress);
        }
    }

    private TaskState? _currentTaskStatus;
    public TaskState? CurrentTaskStatus
    {
        get => _currentTaskStatus;
        set
        {
            _currentTaskStatus = value;
            RaisePropertyChanged(() => CurrentTaskStatus);
        }
    }

    private int _queuedTaskCount;
    public int QueuedTaskCount
    {
        get => _queuedTaskCount;
        set
        {
            _queuedTaskCount = value;

            // Example: 0 gives an empty string, 1 gives "1 Job Queued", and 3 gives "3 Jobs
            // Queued" with a button text of "Queue (3)".
            OverallTaskDescription = value == 0 ? "" : $"{value} Job{(value > 1 ? "s" : "")} Queued";
            OpenQueueButtonText = $"Queue ({value})";

            RaisePropertyChanged(() => QueuedTaskCount);
        }
    }

    private string? _openQueueButtonText;
    public string? OpenQueueButtonText
    {
        get => _openQueueButtonText;
        set
        {
            _openQueueButtonText = value;
            RaisePropertyChanged(() => OpenQueueButtonText);
        }
    }

    private string? _activeTaskLog;
    public string? ActiveTaskLog
    {
        get => _activeTaskLog;
        set
        {
            _activeTaskLog = value;
            RaisePropertyChanged(() => ActiveTaskLog);
        }
    }

    private bool _overallTasksVisible;
    public bool OverallTasksVisible
    {
        get => _overallTasksVisible;
        set
        {
            _overallTasksVisible = value;
            RaisePropertyChanged(() => OverallTasksVisible);
        }
    }

    private string? _overallTaskDescription;
    public string? OverallTaskDescription
    {
        get => _overallTaskDescription;
        set
        {
            _overallTaskDescription = value;
            RaisePropertyChanged(() => OverallTaskDescription);
        }
    }

    private RelayCommand? _openFinishedTasks;

    /// <summary>
    /// Created once on first read; CanExecute allows it only when the finished list exists and
    /// holds at least one task.
    /// </summary>
    public RelayCommand OpenFinishedTasks => _openFinishedTasks ??= new RelayCommand(OpenFinishedTasks_Execute, OpenFinishedTasks_CanExecute);

    private bool OpenFinishedTasks_CanExecute() =>
        CurrentStatus?.TaskFinished != null &&
        CurrentStatus.TaskFinished.Any();

    private void OpenFinishedTasks_Execute()
    {
        // The null-forgiving access relies on CanExecute having required a status; the elements
        // are cast to ITask and the dialog is given the list plus a label.
        var list = CurrentStatus!.TaskFinished?.Cast<ITask>().ToList()
                   ?? [];

        var win = new DisplayTasksDialog(list, "finished");
        win.ShowDialog();
    }

    private RelayCommand? _openQueuedTasks;

    public RelayCommand OpenQueuedTasks => _openQueuedTasks ??= new RelayCommand(OpenQueuedTasks_Execute, OpenQueuedTasks_CanExecute);

    private bool OpenQueuedTasks_CanExecute() => CurrentStatus?.TaskWaiting != null && CurrentStatus.TaskWaiting.Any();

    private void OpenQueuedTasks_Execute()
    {
        // Same pattern as the finished list, using the waiting tasks.
        var list = CurrentStatus!.TaskWaiting?.Cast<ITask>().ToList()
                   ?? [];

        var win = new DisplayTasksDialog(list, "queued");
        win.ShowDialog();
    }

    #endregion

    #region constructor

    public StatusViewModel()
    {
        MessengerInstance.Register<ConfigurationWorkerStatus>(this, ServerStatusChanged);
    }

    #endregion

    #region methods

    private void ServerStatusChanged(ConfigurationWorkerStatus? workerStatus)
    {
        // Assigned before the dispatch, on the thread that delivered the message; the derived
        // properties below are set inside InvokeIfRequired.
        CurrentStatus = workerStatus;

        ThreadingHelper.InvokeIfRequired(delegate
        {
            ActiveTaskDescription = workerStatus?.ActiveTask?.TaskDescription ?? "Idle";
            CurrentTaskProgress = workerStatus?.ActiveTask?.PercentCompleted is not null ? Convert.ToDouble(workerStatus.ActiveTask?.PercentCompleted) : 0;
            QueuedTaskCount = workerStatus?.TaskWaiting?.Count ?? 0;
            // Without an active task, the log and state fall back to the last finished task, so
            // the outcome of the latest job stays visible; both end up null when neither exists.
            ActiveTaskLog = workerStatus?.ActiveTask?.TaskLog ?? workerStatus?.TaskFinished?.LastOrDefault()?.TaskLog;
            CurrentTaskStatus = workerStatus?.ActiveTask?.TaskState ?? workerStatus?.TaskFinished?.LastOrDefault()?.TaskState;
            OverallTasksVisible = workerStatus?.TaskWaiting?.Any() == true;

            // CanExecute depends on the lists just replaced, so bound buttons are told to query it
            // again.
            OpenFinishedTasks.RaiseCanExecuteChanged();
            OpenQueuedTasks.RaiseCanExecuteChanged();
        });
    }

    #endregion
}
