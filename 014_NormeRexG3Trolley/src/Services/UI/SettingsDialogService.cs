/*
 * Shows the WPF settings dialog synchronously on the UI thread and returns the edited theme and
 * debugger timeout. The file also provides an IProgress that delivers reports on the
 * synchronization context where it was created.
 */
using System.Threading;
using System.Windows;
using NormeRex.G3.Trolley.Settings;
using NormeRex.G3.Trolley.ViewModels;

namespace NormeRex.G3.Trolley.Services.UI;

/// <summary>
/// WPF implementation of <see cref="ISettingsDialog"/>; marshals to the UI
/// thread and returns the user's accept / cancel <see cref="SettingsDialogResult"/>.
/// </summary>
public sealed class SettingsDialogService : ISettingsDialog
{
    /// <inheritdoc />
    public SettingsDialogResult Show(ThemePreference themePreference, int debuggerAttachTimeoutSeconds)
    {
        var dispatcher = Application.Current?.Dispatcher;
        if (dispatcher is null)
        {
            throw new InvalidOperationException("Settings dialog requires a running WPF application.");
        }

        // Invoke blocks the caller until the modal dialog closes. ShowDialog returns a nullable
        // bool, so only an explicit true counts as accepted. The view model's values are returned
        // even on cancel, so callers must check Accepted.
        return dispatcher.Invoke(() =>
        {
            var viewModel = new SettingsDialogViewModel(themePreference, debuggerAttachTimeoutSeconds);
            var dialog = new SettingsDialog(viewModel)
            {
                Owner = Application.Current?.MainWindow,
            };

            var accepted = dialog.ShowDialog() == true;
            return new SettingsDialogResult(
                accepted,
                viewModel.ThemePreference,
                viewModel.DebuggerAttachTimeoutSeconds);
        });
    }
}

/// <summary>IProgress implementation that posts updates to the captured synchronization context.</summary>
internal sealed class SynchronizedProgress<T> : IProgress<T>
{
    private readonly Action<T> _handler;
    private readonly SynchronizationContext? _captureContext;

    public SynchronizedProgress(Action<T> handler)
    {
        _handler = handler;
        // The context current at construction is the target for every later report. Constructing
        // with no current context leaves it null, and reports then run inline.
        _captureContext = SynchronizationContext.Current;
    }

    public void Report(T value)
    {
        // On the captured context the handler runs directly; otherwise Send blocks the reporting
        // thread until the handler finishes there. Handler and value travel together as tuple
        // state, so the lambda can be static.
        if (_captureContext is null || ReferenceEquals(_captureContext, SynchronizationContext.Current))
        {
            _handler(value);
            return;
        }

        _captureContext.Send(static state =>
        {
            var (handler, payload) = ((Action<T>, T))state!;
            handler(payload);
        }, (_handler, value));
    }
}
