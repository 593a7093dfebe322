/*
 * Supplies one shared ITaskRuntime that throws away log lines and status updates, for callers that
 * need a runtime but have nowhere to report; ActiveTask is just a settable property.
 */
namespace ZENSANIA.DatabaseManager.SqlWorker
{
    using ZENSANIA.DatabaseManager.Contracts.Interface;

    /// <summary>
    /// No-op <see cref="ITaskRuntime"/>.
    /// </summary>
    public sealed class NullTaskRuntime : ITaskRuntime
    {
        public static NullTaskRuntime Instance { get; } = new NullTaskRuntime();

        private NullTaskRuntime() { }

        public ITask ActiveTask { get; set; }

        public void WriteLogLine(string logEntry)
        {
            // Intentionally empty.
        }

        public void SetNewStatus(string status)
        {
            // Intentionally empty.
        }
    }
}
