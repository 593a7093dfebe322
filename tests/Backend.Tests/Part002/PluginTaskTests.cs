using ZENSANIA.DatabaseManager.Contracts.Interface;
using ZENSANIA.DatabaseManager.Contracts.Model;
using ZENSANIA.DatabaseManager.Helper;
using ZENSANIA.DataTransfer.DTO.Common;

namespace Backend.Tests.Part002;

/// <summary>
/// A custom plugin (ribbon "Plugins") whose task type can't be queued gives no task. (A task that can be
/// queued records the Windows user name, so that path needs Windows.)
/// </summary>
public class PluginTaskTests
{
    public class PlainTask : CustomTaskBase
    {
    }

    public class PlainPlugin : IPlugin
    {
        public string JobName => "Plain";
        public Guid PluginID { get; } = Guid.NewGuid();
        public Type TaskType => typeof(PlainTask);
        public string Version => "1.0";
        public ICustomTask CreateTask(ICustomTask task) => task;
        public OperationResult ExecuteTask(ICustomTask task) => new();
    }

    [Fact]
    public void A_plugin_task_type_that_is_not_serializable_is_refused()
    {
        OperationResult result = new PluginHelper().CreateTask(new PluginHelper.EdsPlugin("Plain", typeof(PlainPlugin), "EDM-Test.dll"),
            new SqlDatabase { Name = "Sales" }, new SQLServerConnection(), out ICustomTask task);

        Assert.False(result.Successful);
        Assert.Equal("Plugin task PlainTask is not serializable and cannot be created", result.ShortMessage);
        Assert.Null(task);
    }
}
