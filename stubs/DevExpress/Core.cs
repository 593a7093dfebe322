// Stand-in for DevExpress.Xpf.Core (DevExpress is not served on NuGet): windows, dialog, button, message box,
// message box localizer and splash screen manager, built on the plain WPF classes. Only the members that 005
// and 002 call.
using System.Windows;
using System.Windows.Controls;
using DevExpress.Mvvm;

namespace DevExpress.Xpf.Core
{
    /// <summary>
    ///     A themed window; here a plain WPF window.
    /// </summary>
    public class ThemedWindow : Window
    {
        /// <summary>
        ///     Whether the title bar shows the window icon (kept for the callers; WPF always draws it).
        /// </summary>
        public bool ShowIcon { get; set; } = true;
    }

    /// <summary>
    ///     A DevExpress window; here a plain WPF window.
    /// </summary>
    public class DXWindow : Window
    {
        /// <summary>
        ///     Whether the title bar shows the window icon (kept for the callers; WPF always draws it).
        /// </summary>
        public bool ShowIcon { get; set; } = true;
    }

    /// <summary>
    ///     The standard buttons of a <see cref="DXDialog"/>.
    /// </summary>
    public enum DialogButtons
    {
        None,
        Ok,
        OkCancel,
        YesNo,
        YesNoCancel
    }

    /// <summary>
    ///     A window with a footer row of standard buttons below its content.
    /// </summary>
    public class DXDialog : DXWindow
    {
        private readonly DockPanel _root = new();
        private readonly StackPanel _footer = new()
        {
            Orientation = Orientation.Horizontal,
            HorizontalAlignment = HorizontalAlignment.Right,
            Margin = new Thickness(10)
        };
        private readonly ContentPresenter _body = new();
        private bool _wrapping;
        private MessageBoxResult _result = MessageBoxResult.None;

        /// <summary>
        ///     A dialog with OK and Cancel.
        /// </summary>
        public DXDialog() : this(null, DialogButtons.OkCancel)
        {
        }

        /// <summary>
        ///     A dialog with a title and the given standard buttons.
        /// </summary>
        public DXDialog(string title, DialogButtons buttons)
        {
            Title = title;
            DockPanel.SetDock(_footer, Dock.Bottom);
            _root.Children.Add(_footer);
            _root.Children.Add(_body);
            _wrapping = true;
            Content = _root;
            _wrapping = false;
            BuildButtons(buttons switch
            {
                DialogButtons.None => null,
                DialogButtons.Ok => MessageBoxButton.OK,
                DialogButtons.YesNo => MessageBoxButton.YesNo,
                DialogButtons.YesNoCancel => MessageBoxButton.YesNoCancel,
                _ => MessageBoxButton.OKCancel
            });
        }

        /// <summary>
        ///     The footer with the standard buttons.
        /// </summary>
        public FrameworkElement Footer => _footer;

        /// <summary>
        ///     Show the dialog modally with the given buttons and return the pressed one.
        /// </summary>
        public MessageBoxResult ShowDialog(MessageBoxButton buttons)
        {
            BuildButtons(buttons);
            _result = MessageBoxResult.None;
            ShowDialog();
            return _result;
        }

        /// <inheritdoc />
        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);
            if (_wrapping || ReferenceEquals(newContent, _root))
            {
                return;
            }

            // Content set by XAML or code goes above the footer.
            _wrapping = true;
            Content = _root;
            _body.Content = newContent;
            _wrapping = false;
        }

        private void BuildButtons(MessageBoxButton? buttons)
        {
            _footer.Children.Clear();
            if (buttons == null)
            {
                return;
            }

            var results = buttons switch
            {
                MessageBoxButton.OK => new[] { MessageBoxResult.OK },
                MessageBoxButton.YesNo => new[] { MessageBoxResult.Yes, MessageBoxResult.No },
                MessageBoxButton.YesNoCancel => new[] { MessageBoxResult.Yes, MessageBoxResult.No, MessageBoxResult.Cancel },
                _ => new[] { MessageBoxResult.OK, MessageBoxResult.Cancel }
            };

            foreach (var result in results)
            {
                var id = result switch
                {
                    MessageBoxResult.OK => DXMessageBoxStringId.Ok,
                    MessageBoxResult.Yes => DXMessageBoxStringId.Yes,
                    MessageBoxResult.No => DXMessageBoxStringId.No,
                    _ => DXMessageBoxStringId.Cancel
                };
                var button = new SimpleButton
                {
                    Content = DXMessageBoxLocalizer.Active.GetLocalizedString(id),
                    MinWidth = 75,
                    Margin = new Thickness(6, 0, 0, 0),
                    IsDefault = result is MessageBoxResult.OK or MessageBoxResult.Yes,
                    IsCancel = result == MessageBoxResult.Cancel
                };
                button.Click += (sender, args) =>
                {
                    _result = result;
                    try
                    {
                        DialogResult = result is MessageBoxResult.OK or MessageBoxResult.Yes;
                    }
                    catch (InvalidOperationException)
                    {
                        // Shown without ShowDialog: no dialog result, just close.
                        Close();
                    }
                };
                _footer.Children.Add(button);
            }
        }
    }

    /// <summary>
    ///     A DevExpress button; here a plain WPF button.
    /// </summary>
    public class SimpleButton : Button
    {
    }

    /// <summary>
    ///     Ids of the message box button captions.
    /// </summary>
    public enum DXMessageBoxStringId
    {
        Ok,
        Cancel,
        Yes,
        No
    }

    /// <summary>
    ///     Captions of the message box buttons; replace <see cref="Active"/> to relabel them.
    /// </summary>
    public class DXMessageBoxLocalizer
    {
        private static DXMessageBoxLocalizer _active;
        private Dictionary<DXMessageBoxStringId, string> _strings;

        /// <summary>
        ///     The localizer the message boxes use.
        /// </summary>
        public static DXMessageBoxLocalizer Active
        {
            get => _active ??= new DXMessageBoxLocalizer();
            set => _active = value;
        }

        /// <summary>
        ///     The caption for an id.
        /// </summary>
        public string GetLocalizedString(DXMessageBoxStringId id)
        {
            if (_strings == null)
            {
                // Filled on first use, so derived classes have set their fields by then.
                _strings = new Dictionary<DXMessageBoxStringId, string>();
                PopulateStringTable();
            }

            return _strings.TryGetValue(id, out var text) ? text : id.ToString();
        }

        /// <summary>
        ///     Fill the caption table; overrides call the base and then <see cref="AddString"/>.
        /// </summary>
        protected virtual void PopulateStringTable()
        {
            AddString(DXMessageBoxStringId.Ok, "OK");
            AddString(DXMessageBoxStringId.Cancel, "Cancel");
            AddString(DXMessageBoxStringId.Yes, "Yes");
            AddString(DXMessageBoxStringId.No, "No");
        }

        /// <summary>
        ///     Set the caption of an id.
        /// </summary>
        protected void AddString(DXMessageBoxStringId id, string value)
        {
            _strings[id] = value;
        }
    }

    /// <summary>
    ///     A message box shown as a <see cref="DXDialog"/>, with the captions of <see cref="DXMessageBoxLocalizer.Active"/>.
    /// </summary>
    public static class DXMessageBox
    {
        /// <summary>
        ///     Show a message box and return the pressed button.
        /// </summary>
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button,
            MessageBoxImage icon, MessageBoxResult defaultResult = MessageBoxResult.None)
        {
            var dialog = new DXDialog(caption, DialogButtons.None)
            {
                SizeToContent = SizeToContent.WidthAndHeight,
                MaxWidth = 800,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                Content = new TextBlock
                {
                    Text = messageBoxText,
                    TextWrapping = TextWrapping.Wrap,
                    Margin = new Thickness(10)
                }
            };
            var result = dialog.ShowDialog(button);
            return result == MessageBoxResult.None ? defaultResult : result;
        }
    }

    /// <summary>
    ///     How a shown splash screen blocks input of its owner.
    /// </summary>
    public enum InputBlockMode
    {
        None,
        WindowContent
    }

    /// <summary>
    ///     Shows and closes a splash screen window made by a factory, with a view model as its data context.
    ///     The stand-in shows the window on the UI thread of the application.
    /// </summary>
    public class SplashScreenManager
    {
        private readonly Func<Window> _factory;
        private Window _window;
        private Window _blocked;

        private SplashScreenManager(Func<Window> factory, DXSplashScreenViewModel viewModel)
        {
            _factory = factory;
            ViewModel = viewModel ?? new DXSplashScreenViewModel();
        }

        private DXSplashScreenViewModel ViewModel { get; }

        private SplashScreenState State { get; set; } = SplashScreenState.Closed;

        /// <summary>
        ///     Raised when <see cref="State"/> changes.
        /// </summary>
        public event PropertyValueChangedEventHandler<SplashScreenState> StateChanged;

        /// <summary>
        ///     Create a manager for windows made by the factory.
        /// </summary>
        public static SplashScreenManager Create(Func<Window> splashScreenWindowCreator, DXSplashScreenViewModel viewModel = null)
        {
            return new SplashScreenManager(splashScreenWindowCreator, viewModel);
        }

        /// <summary>
        ///     Show the splash screen (once; showing it again while open does nothing).
        /// </summary>
        public void Show(DependencyObject owner = null, WindowStartupLocation startupLocation = WindowStartupLocation.CenterOwner,
            bool trackOwnerPosition = true, InputBlockMode inputBlock = InputBlockMode.None, int timeout = 700)
        {
            OnUiThread(() =>
            {
                if (_window != null)
                {
                    return;
                }

                SetState(SplashScreenState.Showing);
                _window = _factory();
                _window.DataContext = ViewModel;
                var ownerWindow = owner as Window ?? (owner != null ? Window.GetWindow(owner) : null);
                if (ownerWindow is { IsVisible: true })
                {
                    _window.Owner = ownerWindow;
                    _window.WindowStartupLocation = startupLocation;
                    if (inputBlock == InputBlockMode.WindowContent)
                    {
                        _blocked = ownerWindow;
                        ownerWindow.IsEnabled = false;
                    }
                }
                else
                {
                    _window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                }

                _window.Closed += (sender, args) =>
                {
                    if (_blocked != null)
                    {
                        _blocked.IsEnabled = true;
                        _blocked = null;
                    }

                    _window = null;
                    SetState(SplashScreenState.Closed);
                };
                _window.Show();
                SetState(SplashScreenState.Shown);
            });
        }

        /// <summary>
        ///     Close the splash screen if it is shown.
        /// </summary>
        public void Close(bool force = false)
        {
            OnUiThread(() =>
            {
                if (_window == null)
                {
                    return;
                }

                SetState(SplashScreenState.Closing);
                _window.Close();
            });
        }

        private void SetState(SplashScreenState state)
        {
            var old = State;
            State = state;
            StateChanged?.Invoke(this, new PropertyValueChangedEventArgs<SplashScreenState>(old, state));
        }

        private static void OnUiThread(Action action)
        {
            var dispatcher = Application.Current?.Dispatcher;
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                dispatcher.Invoke(action);
            }
        }
    }
}
