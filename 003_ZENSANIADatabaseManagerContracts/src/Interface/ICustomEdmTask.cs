using System;

namespace ZENSANIA.DatabaseManager.Contracts.Interface
{
    /// <summary>
    /// Interface for Custom Data Transfer Tasks
    /// </summary>
    public interface ICustomEdmTask : IMSDETask
    {
        /// <summary>
        /// Gets or sets the type of the plugin that can execute the task
        /// </summary>
        /// <value>
        /// The type of the plugin.
        /// </value>
        Type PluginType { get; set; }
    }
}
