/*
 * Shows a Wpf.Ui message box synchronously and returns a standard WPF MessageBoxResult, so callers
 * on any thread get a blocking answer. Show moves the call onto the application dispatcher when
 * needed. ShowInternal builds the dialog, ApplyButtons labels it for the requested button set, and
 * MapResult turns the Primary, Secondary or other outcome back into OK, Cancel, Yes or No. The
 * asynchronous Wpf.Ui dialog is made blocking by pumping a nested dispatcher frame until its task
 * completes.
 */
using Wpf.Ui.Controls;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxResult = System.Windows.MessageBoxResult;

namespace ZENSANIA.DatabaseManager.Dialogs;

public static class DXMessageBox
{
    public static MessageBoxResult Show(string text)
    {
        return Show(text, string.Empty);
    }

    public static MessageBoxResult Show(string text, string caption, MessageBoxButton button = MessageBoxButton.OK,
        MessageBoxImage icon = MessageBoxImage.None, MessageBoxResult defaultResult = MessageBoxResult.None,
        Window? owner = null)
    {
        Dispatcher? dispatcher = Application.Current?.Dispatcher;
        // With no running Application (null dispatcher), or when already on the UI thread, the
        // dialog is shown directly. Otherwise Invoke blocks the calling thread until the user
        // answers on the UI thread.
        if (dispatcher is null || dispatcher.CheckAccess())
            return ShowInternal(text, caption, button, owner);

        return dispatcher.Invoke(() => ShowInternal(text, caption, button, owner));
    }

    private static MessageBoxResult ShowInternal(string text, string caption, MessageBoxButton button, Window? owner = null)
    {
        Wpf.Ui.Controls.MessageBox messageBox = new()
        {
            Title = caption ?? string.Empty,
            Content = text
        };

        ApplyButtons(messageBox, button);

        // Owner is set only for a window that is already loaded, because WPF rejects an owner
        // window that has not been shown yet.
        Window? resolvedOwner = owner ?? Application.Current?.MainWindow;
        if (resolvedOwner is not null && (resolvedOwner as FrameworkElement)?.IsLoaded == true && resolvedOwner != messageBox)
            messageBox.Owner = resolvedOwner;

        Wpf.Ui.Controls.MessageBoxResult uiResult = Wpf.Ui.Controls.MessageBoxResult.None;
        DispatcherFrame frame = new();
        // The continuation runs on the UI synchronization context so it can end the frame. Reading
        // the result after the frame ends rethrows if the dialog task faulted.
        Task<Wpf.Ui.Controls.MessageBoxResult> dialogTask = messageBox.ShowDialogAsync();
        dialogTask.ContinueWith(_ =>
        {
            frame.Continue = false;
        }, TaskScheduler.FromCurrentSynchronizationContext());

        // Runs a nested message loop so the dialog keeps getting input while this method waits. It
        // returns once the continuation sets Continue to false.
        Dispatcher.PushFrame(frame);

        uiResult = dialogTask.GetAwaiter().GetResult();
        return MapResult(uiResult, button);
    }

    /// <summary>
    /// The close button is the one every layout labels, so the plain OK case gets only a close
    /// button. The default branch also covers any unrecognised button value.
    /// </summary>
    private static void ApplyButtons(Wpf.Ui.Controls.MessageBox messageBox, MessageBoxButton button)
    {
        switch (button)
        {
            case MessageBoxButton.OKCancel:
                messageBox.PrimaryButtonText = "OK";
                messageBox.CloseButtonText = "Cancel";
                break;
            case MessageBoxButton.YesNo:
                messageBox.PrimaryButtonText = "Yes";
                messageBox.CloseButtonText = "No";
                break;
            case MessageBoxButton.YesNoCancel:
                messageBox.PrimaryButtonText = "Yes";
                messageBox.SecondaryButtonText = "No";
                messageBox.CloseButtonText = "Cancel";
                break;
            default:
                messageBox.CloseButtonText = "OK";
                break;
        }
    }

    /// <summary>
    /// Only Primary (and Secondary for YesNoCancel) count as a positive answer. Any other result,
    /// including None, becomes Cancel or No; for example, YesNo with None returns No.
    /// </summary>
    private static MessageBoxResult MapResult(Wpf.Ui.Controls.MessageBoxResult uiResult, MessageBoxButton button)
    {
        switch (button)
        {
            case MessageBoxButton.OKCancel:
                return uiResult == Wpf.Ui.Controls.MessageBoxResult.Primary ? MessageBoxResult.OK : MessageBoxResult.Cancel;
            case MessageBoxButton.YesNo:
                return uiResult == Wpf.Ui.Controls.MessageBoxResult.Primary ? MessageBoxResult.Yes : MessageBoxResult.No;
            case MessageBoxButton.YesNoCancel:
                return uiResult switch
                {
                    Wpf.Ui.Controls.MessageBoxResult.Primary => MessageBoxResult.Yes,
                    Wpf.Ui.Controls.MessageBoxResult.Secondary => MessageBoxResult.No,
                    _ => MessageBoxResult.Cancel
                };
            // OK and any unrecognised button set return OK, whichever way the dialog was closed.
            default:
                return MessageBoxResult.OK;
        }
    }
}
