/*
 * Runs a custom task by creating an instance of its PluginType through Activator and calling the
 * plugin's ExecuteTask. It logs the plugin's name, version and run time. The plugin's own
 * OperationResult is returned as is. Exceptions become a failed result but, unlike the other
 * operations, are not written to the log.
 */
using System.Diagnostics;
using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.DatabaseManager.Contracts.Interface;

namespace ZENSANIA.DatabaseManager.SqlWorker.Operations;

public class CustomPluginOpertation
{
	private readonly ITaskRuntime SqlWorker;

	public CustomPluginOpertation(ITaskRuntime sqlWorker)
	{
		SqlWorker = sqlWorker;
	}

	public OperationResult ExecutePlugin(ICustomTask customTask)
	{
		try
		{
			var pluginType = customTask.PluginType;

			if (pluginType == null)
			{
				return new OperationResult(false, $"Could not find type {customTask.PluginType}");
			}

			// The direct cast throws for a type that does not implement IPlugin, and the catch
			// turns that into a failed result.
			var pluginInstance = (IPlugin)Activator.CreateInstance(pluginType);

			if (pluginInstance == null)
			{
				return new OperationResult(false, "Could not create plugin instance");
			}

			SqlWorker.WriteLogLine($"Executing custom plugin {pluginInstance.JobName} ({pluginInstance.Version})");
			
			var sw = new Stopwatch();

			sw.Start();
			var result = pluginInstance.ExecuteTask(customTask);
			sw.Stop();
			SqlWorker.WriteLogLine($"\n\nPlugin execution finished. It took {sw.Elapsed:g}");

			return result;
		}
		catch (Exception ex)
		{
			return new OperationResult(ex, false);
		}
	}
}
