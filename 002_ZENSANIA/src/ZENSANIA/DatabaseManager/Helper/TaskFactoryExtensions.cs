/*
 * Runs an action through a task factory and waits for it, while the calling dispatcher thread
 * keeps processing messages.
 */
using System.Windows.Threading;

namespace ZENSANIA.DatabaseManager.Helper;

public static class TaskFactoryExtensions
{
    public static void ExecuteAndWaitNonBlocking(this TaskFactory taskFactory, Action action)
    {
        var task = taskFactory.StartNew(action);
        // The continuation ends this nested frame when the task finishes, which lets PushFrame
        // return.
        var nestedFrame = new DispatcherFrame();
        // ReSharper disable once AccessToModifiedClosure
        task.ContinueWith(_ => nestedFrame.Continue = false);
        // ReSharper disable once RedundantSuppressNullableWarningExpression
        Dispatcher.PushFrame(nestedFrame!);
        // The task has already finished here, and Wait rethrows any exception wrapped in an
        // AggregateException.
        task.Wait();
    }
}
