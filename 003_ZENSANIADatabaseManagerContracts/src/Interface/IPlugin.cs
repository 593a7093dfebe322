using System;
using ZENSANIA.DataTransfer.DTO.Common;

namespace ZENSANIA.DatabaseManager.Contracts.Interface
{
    /// <summary>
    /// Base Interface for DatabaseManager Plugins (successor of IEdmPlugin)
    /// </summary>
    public interface IPlugin
    {
        /// <summary>
        /// Gets the name of the job the plugin offers.
        /// </summary>
        string JobName { get; }

        /// <summary>
        /// Gets the plugin's ID.
        /// </summary>
        Guid PluginID { get; }

        /// <summary>
        /// Gets the type of the task (an <see cref="ICustomTask"/>) the plugin executes.
        /// </summary>
        Type TaskType { get; }

        /// <summary>
        /// Gets the plugin's version.
        /// </summary>
        string Version { get; }

        /// <summary>
        /// Receives a task and returns the task instance this plugin will execute, which may differ
        /// from the one passed in.
        /// </summary>
        ICustomTask CreateTask(ICustomTask task);

        /// <summary>
        /// Executes the task.
        /// </summary>
        OperationResult ExecuteTask(ICustomTask task);
    }
}
