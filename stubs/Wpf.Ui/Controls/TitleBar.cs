// Stand-in for WPF-UI's TitleBar: a bar that shows the title and the window buttons asked for.
using System.Windows;
using System.Windows.Controls;

namespace Wpf.Ui.Controls
{
    /// <summary>
    /// Title row of a window with optional minimize and maximize buttons and a close button.
    /// </summary>
    public class TitleBar : DockPanel
    {
        private readonly TextBlock _title = new() { Margin = new Thickness(12, 8, 12, 8), VerticalAlignment = VerticalAlignment.Center };
        private readonly System.Windows.Controls.Button _minimize = new() { Content = "_", Width = 40 };
        private readonly System.Windows.Controls.Button _maximize = new() { Content = "[ ]", Width = 40 };
        private readonly System.Windows.Controls.Button _close = new() { Content = "X", Width = 40 };

        /// <summary>
        /// Builds the bar.
        /// </summary>
        public TitleBar()
        {
            foreach (System.Windows.Controls.Button button in new[] { _close, _maximize, _minimize })
            {
                SetDock(button, Dock.Right);
                Children.Add(button);
            }

            Children.Add(_title);
            _minimize.Click += (_, _) => SetState(WindowState.Minimized);
            _maximize.Click += (_, _) => SetState(Window.GetWindow(this)?.WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized);
            _close.Click += (_, _) => Window.GetWindow(this)?.Close();
        }

        /// <summary>
        /// Text shown in the bar.
        /// </summary>
        public string Title
        {
            get => _title.Text;
            set => _title.Text = value;
        }

        /// <summary>
        /// Whether the minimize button is shown.
        /// </summary>
        public bool ShowMinimize
        {
            get => _minimize.Visibility == Visibility.Visible;
            set => _minimize.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Whether the maximize button is shown.
        /// </summary>
        public bool ShowMaximize
        {
            get => _maximize.Visibility == Visibility.Visible;
            set => _maximize.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
        }

        private void SetState(WindowState state)
        {
            Window window = Window.GetWindow(this);
            if (window != null)
            {
                window.WindowState = state;
            }
        }
    }
}
