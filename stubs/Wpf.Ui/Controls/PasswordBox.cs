// Stand-in for WPF-UI's PasswordBox: hosts the sealed WPF PasswordBox and exposes its password.
using System.Windows;
using System.Windows.Controls;

namespace Wpf.Ui.Controls
{
    /// <summary>
    /// Password entry; the text is typed into an inner WPF <see cref="System.Windows.Controls.PasswordBox"/>.
    /// </summary>
    public class PasswordBox : ContentControl
    {
        /// <summary>
        /// Raised after the password has changed.
        /// </summary>
        public static readonly RoutedEvent PasswordChangedEvent = EventManager.RegisterRoutedEvent(
            nameof(PasswordChanged), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(PasswordBox));

        private readonly System.Windows.Controls.PasswordBox _inner = new();

        /// <summary>
        /// Creates the box with its inner WPF password box.
        /// </summary>
        public PasswordBox()
        {
            Content = _inner;
            Focusable = false;
            _inner.PasswordChanged += (_, _) => RaiseEvent(new RoutedEventArgs(PasswordChangedEvent, this));
        }

        /// <summary>
        /// Raised after the password has changed.
        /// </summary>
        public event RoutedEventHandler PasswordChanged
        {
            add => AddHandler(PasswordChangedEvent, value);
            remove => RemoveHandler(PasswordChangedEvent, value);
        }

        /// <summary>
        /// The typed password.
        /// </summary>
        public string Password
        {
            get => _inner.Password;
            set => _inner.Password = value ?? string.Empty;
        }
    }
}
