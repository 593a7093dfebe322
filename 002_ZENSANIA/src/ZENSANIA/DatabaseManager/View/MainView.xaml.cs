/*
 * The main application window. In its constructor it subscribes to messenger messages: open a
 * modal dialog from a view type, run an action with this window, append text to the title, and
 * reset the layout. On load it starts following the system theme and runs the view model's loaded
 * command. Minimizing and closing can hide the window instead, depending on the settings. A real
 * close can be confirmed and then shuts the whole application down.
 */
using System;
using System.ComponentModel;
using System.Windows;
using ZENSANIA.DatabaseManager.Dialogs;
using ZENSANIA.DatabaseManager.Helper;
using ZENSANIA.DatabaseManager.Model;
using ZENSANIA.DatabaseManager.Mvvm;
using ZENSANIA.DatabaseManager.SqlWorker.Helper;
using ZENSANIA.DatabaseManager.ViewModel;
using Wpf.Ui.Appearance;
using Wpf.Ui.Controls;
using Messenger = ZENSANIA.DatabaseManager.Mvvm.Messenger;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxImage = System.Windows.MessageBoxImage;
using MessageBoxResult = System.Windows.MessageBoxResult;

namespace ZENSANIA.DatabaseManager.View
{
    public partial class MainView : FluentWindow
    {
        private readonly ViewModelLocator _locator = new ViewModelLocator();

        /// <summary>
        /// When true, OnClosing passes straight to the base class and skips every setting and
        /// prompt.
        /// </summary>
        private bool _appclose;

        public MainView()
        {
            InitializeComponent();

            Title = StaticAppSettings.ApplicationTitle;

            // Dialog handling runs through InvokeIfRequired, so a sender on a background thread
            // still gets the window created on the UI thread. ShowDialog blocks until the dialog
            // closes, and its result is written back onto the message for the sender to read.
            Messenger.Default.Register<OpenDialog>(this, message => ThreadingHelper.InvokeIfRequired(delegate
             {
                 if (message.View is {} view)
                 {
                     // The type needs a public parameterless constructor. The cast throws if the
                     // type is not a Window. Setting Owner keeps the dialog over the main window.
                     var openDialog = (Window) Activator.CreateInstance(view)!;
                     openDialog.Owner = this;
                     openDialog.DataContext = message.ViewModel;
                     message.DialogResult = openDialog.ShowDialog();
                 }
             }));

            Messenger.Default.Register<ExecuteInMainWindow>(this, message => ThreadingHelper.InvokeIfRequired(delegate
            {
                message.Action(this);
            }));

            Messenger.Default.Register<MainWindowStateChange>(this, message =>
            {
                // The suffix is always added to the base title, so suffixes don't pile up. A blank
                // suffix leaves the current title as it is.
                if (!string.IsNullOrWhiteSpace(message?.AppendToAppTitle))
                {
                    Title = StaticAppSettings.ApplicationTitle + " " + message.AppendToAppTitle;
                }
            });

            Messenger.Default.Register<ModifyMainWindow>(this, message => ThreadingHelper.InvokeIfRequired(delegate
            {
                message.Action(this);
            }));

            Messenger.Default.Register<ManageLayout>(this, message =>
            {
                // A message with ResetLayout false has no effect.
                if (message.ResetLayout)
                {
                    StatusExpander.IsExpanded = true;
                }
            });
        }

        private void MainView_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Applies the Mica backdrop and keeps theme and accent colours following the system.
            SystemThemeWatcher.Watch(this, backgroundType: WindowBackdropType.Mica, updateAccents: true);
            (DataContext as MainViewModel)?.LoadedCommand.Execute(null);
        }

        protected override void OnStateChanged(EventArgs e)
        {
            // With MinimizeToTray on, minimizing hides the window, which also removes it from the
            // taskbar. The base handler still runs.
            if (StaticAppSettings.Settings.MinimizeToTray && WindowState == WindowState.Minimized)
            {
                Hide();
            }

            base.OnStateChanged(e);
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Checks run in a fixed order. For example, with MinimizeOnClose on, closing only
            // hides the window, with no prompt even while a task is running. Only the final branch
            // actually closes.
            if (_appclose || App.ForceClose)
            {
                base.OnClosing(e);
                return;
            }

            if (StaticAppSettings.Settings.MinimizeOnClose)
            {
                e.Cancel = true;
                Hide();
            }
            else if (StaticAppSettings.Settings.MinimizeToTray && DXMessageBox.Show("Are you sure you want to exit?", "Exit?", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
            {
                e.Cancel = true;
            }
            else if (new ViewModelLocator().Backend.ActiveTask != null && DXMessageBox.Show("There are still tasks running, by closing databases could be defective\n\nAre you sure you want to close?", "Warning", MessageBoxButton.YesNo, MessageBoxImage.Error) == MessageBoxResult.No)
            {
                e.Cancel = true;
            }
            else
            {
                base.OnClosing(e);
                // Ends the application, not just this window.
                Application.Current.Shutdown();
            }
        }

        private void MainView_OnActivated(object sender, EventArgs e)
        {
            // Bringing the window to the front clears any pending toast notifications.
            ToastNotificationHelper.ClearNotifications();
        }
    }
}
