/*
 * Declares what a plugin must supply: its job name, ID, task type and version, a way to build an
 * ICustomEdmTask from a given one, and execution returning an OperationResult.
 */
using ZENSANIA.DataTransfer.DTO.Common;
using System;

namespace ZENSANIA.DatabaseManager.Contracts.Interface
{
    /// <summary>
    /// Base Interface for DatabaseManager Plugins
    /// </summary>
    public interface IEdmPlugin
    {
        string JobName { get; }

        Guid PluginID { get; }

        Type TaskType { get; }

        string Version { get; }

        ICustomEdmTask CreateMsdeTask(ICustomEdmTask msdeTask);

        OperationResult ExecuteTask(ICustomEdmTask msdeTask);
    }
}
