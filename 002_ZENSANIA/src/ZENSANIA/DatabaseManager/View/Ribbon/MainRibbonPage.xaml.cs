/*
 * Code-behind for the main ribbon, which runs the application's self-update through the shared
 * VelopackUpdateHelper. On load it runs the view model's load command, then checks for updates on
 * a background task. If a newer version exists, it relabels the update button and offers to start
 * the update. Clicking the button, or accepting that offer, checks again. It then reports an
 * error, says nothing newer exists, or starts the download with the loading bar tracking progress.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Ribbon;
using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.DatabaseManager.Helper;
using ZENSANIA.DatabaseManager.ViewModel;
using ZENSANIA.DatabaseManager.ViewModel.Ribbon;


namespace ZENSANIA.DatabaseManager.View.Ribbon;

public partial class MainRibbonPage : UserControl {
    private readonly ViewModelLocator _locator = new();

    public MainRibbonPage() {
        InitializeComponent();
    }

    private void UpdateButton_OnItemClick(object sender, ItemClickEventArgs e) {
        // The check runs synchronously on the UI thread, so the ribbon waits for the network call
        // before continuing.
        OperationResult result = StaticAppSettings.VelopackUpdateHelper.CheckForUpdate(out UpdateCheckResult checkResult);
        if (!result.Successful) {
            ThreadingHelper.HideLoadingbar(true);
            DXMessageBox.Show("Update Check Error:\n\n" + result.ShortMessage, "Update Error", MessageBoxButton.OK, MessageBoxImage.Error);
            return;
        }

        if (checkResult.NewVersionAvailable) {
            ThreadingHelper.ShowLoadingbar("Updating Application");
            StaticAppSettings.VelopackUpdateHelper.UpdateWithProgress(progress => {
                ThreadingHelper.ShowLoadingbar("Updating Application", progress.Progress);
            }, operationResult => {
                // This callback runs on the update worker task, so the message boxes are
                // marshalled onto the UI thread through Dispatcher.Invoke.
                ThreadingHelper.HideLoadingbar(true);
                Dispatcher.Invoke(() => {
                    if (!operationResult.Successful) {
                        DXMessageBox.Show("Update Error:\n\n" + operationResult.ShortMessage, "Update Error", MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }
                    DXMessageBox.Show("Update complete, please restart the application", "Update Complete", MessageBoxButton.OK,
                        MessageBoxImage.Information);
                });
            });
        } else {
            DXMessageBox.Show("No new version available", "Update", MessageBoxButton.OK, MessageBoxImage.Warning);
        }
    }

    private void Ribbon_OnLoaded(object sender, RoutedEventArgs e) {
        // Reads the plugins the start loaded, so their buttons appear.
        (DataContext as MainRibbonPageViewModel)?.LoadedCommand.Execute(null);
        Task.Factory.StartNew(() => {
                OperationResult result = StaticAppSettings.VelopackUpdateHelper.CheckForUpdate(out UpdateCheckResult updateCheckResult);
                if (result.Successful && updateCheckResult.NewVersionAvailable) {
                    // Delays the prompt by 3000 ms on the worker thread; the UI thread is not
                    // blocked during the wait.
                    Thread.Sleep(3000);
                    Dispatcher.BeginInvoke(new Action(() => {
                        UpdateButton.Content = "Update to " + updateCheckResult.FutureVersion;
                        if (DXMessageBox.Show("There is an update to version " + updateCheckResult.FutureVersion +
                                              " available.\n\nDo you want to start it now?", "Update", MessageBoxButton.YesNo,
                                MessageBoxImage.Question, MessageBoxResult.Yes) == MessageBoxResult.Yes) {
                            // Passes a null sender and null args, which the click handler uses
                            // neither of. The handler repeats the update check before downloading.
                            UpdateButton_OnItemClick(null, null);
                        }
                    }), DispatcherPriority.Background);
                }
            }
        );
    }
}
