/*
 * Opens the export changes dialog modally on the WPF dispatcher thread and returns a task that
 * completes once the dialog is closed, so callers on any thread can await it.
 */
using System.Windows;
using System.Windows.Threading;
using NormeRex.G3.Trolley.ViewModels;

namespace NormeRex.G3.Trolley.Services.Export;

/// <summary>
/// Shows the web export changes dialog from the WPF UI thread.
/// </summary>
public sealed class ExportChangeDialogService : IExportChangeDialog
{
    public Task ShowAsync(IReadOnlyList<ExportChangeItem> items, string exportSummary, string customerScriptsCheckoutPath, CancellationToken cancellationToken = default)
    {
        // Fails fast when no WPF application is running, because there is then no dispatcher to
        // move the dialog onto.
        Dispatcher? dispatcher = Application.Current?.Dispatcher;
        if (dispatcher is null)
        {
            throw new InvalidOperationException("Export change dialog requires a running WPF application.");
        }

        return dispatcher.InvokeAsync(() =>
        {
            // The token is checked again inside the queued work because cancellation can arrive
            // after queueing but before the dispatcher runs it.
            cancellationToken.ThrowIfCancellationRequested();

            ExportChangeDialogViewModel viewModel = new ExportChangeDialogViewModel(items, exportSummary, customerScriptsCheckoutPath);
            ExportChangeDialog dialog = new ExportChangeDialog(viewModel)
            {
                Owner = Application.Current?.MainWindow
            };
            dialog.ShowDialog();
        }, System.Windows.Threading.DispatcherPriority.Normal, cancellationToken).Task;
    }
}
