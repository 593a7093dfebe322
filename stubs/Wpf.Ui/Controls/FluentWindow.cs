// Stand-in for WPF-UI's FluentWindow: a plain WPF Window.
using System.Windows;

namespace Wpf.Ui.Controls
{
    /// <summary>
    /// Window of the WPF-UI look; here a plain <see cref="Window"/>.
    /// </summary>
    public class FluentWindow : Window
    {
    }
}
