/*
 * Extension helpers for running work on a WPF Dispatcher, calling it directly when the caller
 * already has access and marshalling it otherwise. BeginInvokeIfRequired queues the call without
 * waiting, while both InvokeIfRequired overloads block until it finishes, and one returns a value.
 * WaitAndLockMainWindow switches the application to a busy state, or back, from any thread.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace ZENSANIA.DevExpressGenericDialogs.Helper;

internal static class GenericDialogsThreadingHelper
{
    /// <summary>
    /// On the dispatcher's thread the operation runs at once and synchronously; only from other
    /// threads is it queued.
    /// </summary>
    public static void BeginInvokeIfRequired(this Dispatcher dispatcher, Action operation)
    {
        if (operation == null)
        {
            return;
        }

        if (dispatcher.CheckAccess())
        {
            operation();
        }
        else
        {
            dispatcher.BeginInvoke(operation);
        }
    }

    /// <summary>
    /// A null operation returns default for T, which callers cannot tell from a real default
    /// result.
    /// </summary>
    public static T? InvokeIfRequired<T>(this Dispatcher dispatcher, Func<T?> operation)
    {
        if (operation == null)
        {
            return default;
        }

        if (dispatcher.CheckAccess())
        {
            return operation();
        }

        return dispatcher.Invoke(operation);
    }

    public static void InvokeIfRequired(this Dispatcher dispatcher, Action operation)
    {
        if (operation == null)
        {
            return;
        }

        if (dispatcher.CheckAccess())
        {
            operation();
        }
        else
        {
            dispatcher.Invoke(operation);
        }
    }

    public static void WaitAndLockMainWindow(bool isWait, bool includeActiveWindow = false)
    {
        // Invoke blocks the calling thread until the window and cursor changes have run on the UI
        // thread.
        Application.Current.Dispatcher.Invoke(() =>
        {
            // MainWindow, if any
            if (Application.Current.MainWindow is not null)
            {
                Application.Current.MainWindow.IsEnabled = !isWait;
                Application.Current.MainWindow.Focusable = !isWait;
            }

            // Active window, if any and if selected.
            if (includeActiveWindow)
            {
                // Only a window that is currently active is touched, and nothing changes when none
                // is active.
                var activeWindow = Application.Current.Windows.OfType<Window>().SingleOrDefault(x => x.IsActive);
                if (activeWindow is not null)
                {
                    activeWindow.IsEnabled = !isWait;
                    activeWindow.Focusable = !isWait;
                }
            }
            
            // Cursor
            Mouse.OverrideCursor = isWait ? Cursors.Wait : null;
        });
    }
}
