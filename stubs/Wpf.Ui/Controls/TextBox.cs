// Stand-in for WPF-UI's TextBox and DataGrid: the WPF controls under WPF-UI's names.
namespace Wpf.Ui.Controls
{
    /// <summary>
    /// Text box of the WPF-UI look; here the WPF <see cref="System.Windows.Controls.TextBox"/>.
    /// </summary>
    public class TextBox : System.Windows.Controls.TextBox
    {
    }

    /// <summary>
    /// Data grid of the WPF-UI look; here the WPF <see cref="System.Windows.Controls.DataGrid"/>.
    /// </summary>
    public class DataGrid : System.Windows.Controls.DataGrid
    {
    }
}
