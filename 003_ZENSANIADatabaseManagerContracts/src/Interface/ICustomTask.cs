using System;

namespace ZENSANIA.DatabaseManager.Contracts.Interface
{
    /// <summary>
    /// Interface for tasks a plugin executes (successor of ICustomEdmTask).
    /// </summary>
    public interface ICustomTask : ITask
    {
        /// <summary>
        /// Gets or sets the type of the plugin that can execute the task
        /// </summary>
        Type PluginType { get; set; }
    }
}
