using System;

namespace ZENSANIA.FileManagementHelper.Helper
{
    /// <summary>
    /// Runs the handler on the reporting thread at once, so the counters it updates stay in order
    /// and no callback arrives after the operation has returned (unlike Progress&lt;T&gt;, which
    /// posts to the thread pool when there is no synchronization context).
    /// </summary>
    internal sealed class SynchronousProgress<T> : IProgress<T>
    {
        private readonly Action<T> _handler;

        public SynchronousProgress(Action<T> handler)
        {
            _handler = handler;
        }

        public void Report(T value)
        {
            _handler(value);
        }
    }
}
