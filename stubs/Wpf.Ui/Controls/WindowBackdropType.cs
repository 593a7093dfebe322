// Stand-in for WPF-UI's backdrop kinds; this stand-in draws every kind as a plain background.
namespace Wpf.Ui.Controls
{
    /// <summary>
    /// Kind of window backdrop.
    /// </summary>
    public enum WindowBackdropType
    {
        None,
        Mica
    }
}
