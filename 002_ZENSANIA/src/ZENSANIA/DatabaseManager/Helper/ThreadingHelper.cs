/*
 * Runs work on the WPF UI dispatcher, directly when there is no Application or the caller is
 * already on the UI thread, and marshalled otherwise. The BeginInvoke variants queue the work and
 * return at once, while the Invoke variants block until it finishes. The loading-bar and
 * message-box helpers build on these. WaitAndLockMainWindow disables the main window and shows a
 * wait cursor while a loading bar is visible, and HideLoadingbar undoes that.
 */
using System.Linq;
using ZENSANIA.DatabaseManager.Dialogs;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace ZENSANIA.DatabaseManager.Helper;

public static class ThreadingHelper
{
    /// <summary>
    /// Showing the bar also disables the main window and sets the wait cursor. HideLoadingbar
    /// reverses both.
    /// </summary>
    public static void ShowLoadingbar(string text, int? percentage = null)
    {
        BeginInvokeIfRequired(() =>
        {
            LoadingBar.Show(text, percentage, true, Application.Current?.MainWindow);
            WaitAndLockMainWindow(true);
        });
    }

    public static void ShowLoadingbar(string text, double current, double all)
    {
        // The percentage is computed on the calling thread and truncated. For example, current 25
        // and all 200 give 0.125 × 100 = 12.5, which becomes 12.
        int percentage = (int)((current / all) * 100);
        BeginInvokeIfRequired(() =>
        {
            LoadingBar.Show(text, percentage, true, Application.Current?.MainWindow);
            WaitAndLockMainWindow(true);
        });
    }

    /// <summary>
    /// Passing false keeps the window locked after the bar disappears.
    /// </summary>
    public static void HideLoadingbar(bool unfreezeUi = true)
    {
        BeginInvokeIfRequired(() =>
        {
            LoadingBar.Hide();
            WaitAndLockMainWindow(!unfreezeUi);
        });
    }

    public static MessageBoxResult ShowDxMessageBox(string message, string title, MessageBoxButton button,
        MessageBoxImage image, MessageBoxResult preSelect)
    {
        // Asks for the loading bar to be hidden and the main window unlocked before the dialog is
        // shown, so the wait cursor is cleared.
        HideLoadingbar();
        return InvokeIfRequired(() => DXMessageBox.Show(message, title, button, image, preSelect));
    }

    /// <summary>
    /// Off the UI thread this returns before the operation runs. On the UI thread, or with no
    /// Application, it runs the operation synchronously.
    /// </summary>
    public static void BeginInvokeIfRequired(Action operation)
    {
        if (operation is null)
            return;

        Dispatcher? dispatcher = Application.Current?.Dispatcher;
        if (dispatcher is null || dispatcher.CheckAccess())
        {
            operation();
            return;
        }

        dispatcher.BeginInvoke(operation);
    }

    public static void BeginInvokeIfRequired(Action operation, DispatcherPriority priority)
    {
        if (operation is null)
            return;

        Dispatcher? dispatcher = Application.Current?.Dispatcher;
        if (dispatcher is null || dispatcher.CheckAccess())
        {
            operation();
            return;
        }

        dispatcher.BeginInvoke(operation, priority);
    }

    /// <summary>
    /// Returns true only when the action was marshalled and run through the dispatcher. When the
    /// action is null, there is no dispatcher, or the caller is already on the UI thread, it
    /// returns false without running the action, so the caller must run it itself.
    /// </summary>
    public static bool ExecuteOnUiThread(Action action)
    {
        if (action is null)
            return false;

        Dispatcher? dispatcher = Application.Current?.Dispatcher;

        if (dispatcher is null || dispatcher.CheckAccess())
            return false;

        dispatcher.Invoke(action);
        return true;
    }

    /// <summary>
    /// Returns default for a null operation. Otherwise it returns the operation's result, from
    /// whichever thread ran it.
    /// </summary>
    public static T? InvokeIfRequired<T>(Func<T> operation)
    {
        if (operation is null)
            return default;

        Dispatcher? dispatcher = Application.Current?.Dispatcher;
        if (dispatcher is not null && !dispatcher.CheckAccess())
            return dispatcher.Invoke(operation);
        return operation();
    }

    public static void InvokeIfRequired(Action operation)
    {
        if (operation is null)
            return;

        Dispatcher? dispatcher = Application.Current?.Dispatcher;
        if (dispatcher is null || dispatcher.CheckAccess())
        {
            operation();
            return;
        }

        dispatcher.Invoke(operation);
    }

    /// <summary>
    /// These extension overloads use the dispatcher passed in rather than Application.Current's, so
    /// they cannot fall back to running inline when there is no Application.
    /// </summary>
    public static void BeginInvokeIfRequired(this Dispatcher dispatcher, Action operation)
    {
        if (operation is null)
            return;

        if (dispatcher.CheckAccess())
        {
            operation();
            return;
        }

        dispatcher.BeginInvoke(operation);
    }

    public static T? InvokeIfRequired<T>(this Dispatcher dispatcher, Func<T> operation)
    {
        if (operation is null)
            return default;

        if (dispatcher.CheckAccess())
            return operation();
        return dispatcher.Invoke(operation);
    }

    public static void InvokeIfRequired(this Dispatcher dispatcher, Action operation)
    {
        if (operation is null)
            return;

        if (dispatcher.CheckAccess())
        {
            operation();
            return;
        }

        dispatcher.Invoke(operation);
    }

    /// <summary>
    /// Only the main window is locked unless includeActiveWindow is set; in that case the currently
    /// active window is also locked or unlocked.
    /// </summary>
    public static void WaitAndLockMainWindow(bool isWait, bool includeActiveWindow = false)
    {
        Application? application = Application.Current;
        if (application is null)
            return;

        InvokeIfRequired(() =>
        {
            if (application.MainWindow is not null)
            {
                application.MainWindow.IsEnabled = !isWait;
                application.MainWindow.Focusable = !isWait;
            }

            if (includeActiveWindow)
            {
                Window? activeWindow = application.Windows.OfType<Window>().SingleOrDefault(x => x.IsActive);
                if (activeWindow is not null)
                {
                    activeWindow.IsEnabled = !isWait;
                    activeWindow.Focusable = !isWait;
                }
            }

            // OverrideCursor applies to the whole application, and setting null restores each
            // element's own cursor.
            Mouse.OverrideCursor = isWait ? Cursors.Wait : null;
        });
    }
}
