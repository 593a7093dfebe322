/*
 * Receives a helper's log lines and status text, and holds the active task.
 */
using ZENSANIA.DatabaseManager.Contracts.Interface;

namespace ZENSANIA.DatabaseManager.SqlWorker
{
    public interface ITaskRuntime
    {
        ITask ActiveTask { get; set; }

        void WriteLogLine(string logEntry);
        void SetNewStatus(string status);
    }
}
