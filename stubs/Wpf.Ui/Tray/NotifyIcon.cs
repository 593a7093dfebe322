// Stand-in for WPF-UI's tray icon: a Windows Forms NotifyIcon that shows the WPF menu on a right click
// and brings the main window back on a left click.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Wpf.Ui.Tray.Controls
{
    /// <summary>
    /// Icon in the notification area while the element is loaded.
    /// </summary>
    public class NotifyIcon : FrameworkElement
    {
        private System.Windows.Forms.NotifyIcon _icon;

        /// <summary>
        /// Adds the icon when the element is loaded and removes it when it is unloaded or the application ends.
        /// </summary>
        public NotifyIcon()
        {
            Visibility = Visibility.Collapsed;
            Loaded += (_, _) => Register();
            Unloaded += (_, _) => Unregister();
            Dispatcher.ShutdownStarted += (_, _) => Unregister();
            DataContextChanged += (_, _) => SyncMenuDataContext();
        }

        /// <summary>
        /// Tooltip of the icon.
        /// </summary>
        public string TooltipText { get; set; }

        /// <summary>
        /// Menu shown on a right click; it shares the element's data context.
        /// </summary>
        public ContextMenu Menu { get; set; }

        /// <summary>
        /// Whether a left click shows, restores and activates the application's main window.
        /// </summary>
        public bool FocusOnLeftClick { get; set; } = true;

        private void Register()
        {
            if (_icon != null || !OperatingSystem.IsWindows())
            {
                return;
            }

            _icon = new System.Windows.Forms.NotifyIcon
            {
                Icon = System.Drawing.SystemIcons.Application,
                Text = TooltipText?.Length > 63 ? TooltipText[..63] : TooltipText ?? string.Empty,
                Visible = true
            };
            _icon.MouseUp += (_, e) =>
            {
                if (e.Button == System.Windows.Forms.MouseButtons.Right && Menu != null)
                {
                    SyncMenuDataContext();
                    Menu.Placement = PlacementMode.MousePoint;
                    Menu.IsOpen = true;
                }
                else if (e.Button == System.Windows.Forms.MouseButtons.Left && FocusOnLeftClick && Application.Current?.MainWindow is { } window)
                {
                    window.Show();
                    if (window.WindowState == WindowState.Minimized)
                    {
                        window.WindowState = WindowState.Normal;
                    }

                    window.Activate();
                }
            };
        }

        private void Unregister()
        {
            if (_icon == null)
            {
                return;
            }

            _icon.Visible = false;
            _icon.Dispose();
            _icon = null;
        }

        private void SyncMenuDataContext()
        {
            if (Menu != null)
            {
                Menu.DataContext = DataContext;
            }
        }
    }
}
