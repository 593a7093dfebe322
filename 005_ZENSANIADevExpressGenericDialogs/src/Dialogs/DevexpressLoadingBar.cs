/*
 * Shows a DevExpress splash screen with progress through one static SplashScreenManager and one
 * shared view model. Show sets status, progress, top-most flag and buttons, creates the manager on
 * its first call, and shows the splash. ChangeStatus and ChangeText only edit the shared view
 * model, so their changes show on a splash that is already open. SetStatus maps a LoadingBarStatus
 * onto Show or Hide, and IsClosed follows the manager's state events.
 */
using DevExpress.Mvvm;
using DevExpress.Xpf.Core;
using ZENSANIA.DevExpressGenericDialogs.Dialogs.LoadingBar;
using ZENSANIA.DevExpressGenericDialogs.Model;
using System.Windows;

namespace ZENSANIA.DevExpressGenericDialogs.Dialogs;

public static class DevexpressLoadingBar
{
    public static string? LastText
    {
        get; set;
    }

    public static bool IsClosed { get; private set; } = true;
    private static SplashScreenManager? Manager { get; set; }

    /// <summary>
    /// Created once and handed to the manager when it is created, so later edits to it reach the
    /// splash.
    /// </summary>
    private static LoadingSplashScreenViewModel ViewModel { get; } = new();

    private static List<LoadingBarButton>? Buttons { get; set; }

    public static void Show(string text, int? percentage = null, bool topMost = false, DependencyObject? owner = null, params LoadingBarButton[]? buttons)
    {
        try
        {
            // LastText receives the status shown before this call; ChangeStatus and ChangeText do
            // the same.
            LastText = ViewModel.Status;
            ViewModel.Status = text;
            // A null percentage converts to 0, so an indeterminate bar still has Progress 0.
            ViewModel.Progress = Convert.ToDouble(percentage);
            ViewModel.IsIndeterminate = percentage == null;
            ViewModel.TopMost = topMost;
            // SplashScreenFactory passes this list to the window it builds; a null or empty array
            // is kept as null.
            Buttons = buttons != null && buttons.Any() ? buttons.ToList() : null;

            if (Manager == null)
            {
                Manager = SplashScreenManager.Create(SplashScreenFactory, ViewModel);
                Manager.StateChanged += Manager_OnStateChanged;
            }

            if (topMost)
            {
                // A top-most splash is shown with no owner, so the owner argument is not used in
                // this case.
                Manager?.Show(null, WindowStartupLocation.CenterOwner, true, InputBlockMode.WindowContent, 700);
            }
            else
            {
                    Manager?.Show(owner, WindowStartupLocation.CenterOwner, true, InputBlockMode.WindowContent, 700);
            }
        }
        catch (Exception e)
        {
        }
    }

    public static Window SplashScreenFactory()
    {
        return new LoadingSplashScreen(Buttons);
    }

    public static void ChangeStatus(string text, int percentage)
    {
        LastText = ViewModel.Status;
        ViewModel.Status = text;
        ViewModel.Progress = Convert.ToDouble(percentage);
    }

    public static void ChangeText(string text, int? percentage = null)
    {
        LastText = ViewModel.Status;
        ViewModel.Status = text;
        if (percentage != null) ViewModel.Progress = Convert.ToDouble(percentage);
    }

    public static void Hide()
    {
        try
        {
            Manager?.Close(false);
            IsClosed = true;
        }
        catch (Exception e)
        {
            //some weird bug with the new DevExpress splash screen
        }
    }

    public static void SetStatus(LoadingBarStatus barStatus, DependencyObject? owner = null)
    {
        if (!barStatus.Show)
        {
            Hide();
            return;
        }

        Show(barStatus.DisplayedText, barStatus.Percentage,
            barStatus.TopMost ?? false, owner);
    }

    private static void Manager_OnStateChanged(object sender, PropertyValueChangedEventArgs<SplashScreenState> e)
    {
        // Every state other than Closed counts as open.
        IsClosed = e.NewValue == SplashScreenState.Closed;
    }
}
