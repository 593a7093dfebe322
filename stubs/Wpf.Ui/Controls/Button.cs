// Stand-in for WPF-UI's Button: a WPF Button with an Appearance that picks its colours.
using System.Windows;
using System.Windows.Media;

namespace Wpf.Ui.Controls
{
    /// <summary>
    /// Colour scheme of a WPF-UI control.
    /// </summary>
    public enum ControlAppearance
    {
        Primary,
        Secondary
    }

    /// <summary>
    /// Button with an <see cref="Appearance"/>; a primary button is drawn in the accent colour.
    /// </summary>
    public class Button : System.Windows.Controls.Button
    {
        /// <summary>
        /// Dependency property of <see cref="Appearance"/>.
        /// </summary>
        public static readonly DependencyProperty AppearanceProperty = DependencyProperty.Register(
            nameof(Appearance), typeof(ControlAppearance), typeof(Button),
            new PropertyMetadata(ControlAppearance.Secondary, OnAppearanceChanged));

        /// <summary>
        /// Colour scheme of the button.
        /// </summary>
        public ControlAppearance Appearance
        {
            get => (ControlAppearance)GetValue(AppearanceProperty);
            set => SetValue(AppearanceProperty, value);
        }

        private static void OnAppearanceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Button button = (Button)d;
            if ((ControlAppearance)e.NewValue == ControlAppearance.Primary)
            {
                button.Background = SystemColors.HighlightBrush;
                button.Foreground = SystemColors.HighlightTextBrush;
            }
            else
            {
                button.ClearValue(BackgroundProperty);
                button.ClearValue(ForegroundProperty);
            }
        }
    }
}
