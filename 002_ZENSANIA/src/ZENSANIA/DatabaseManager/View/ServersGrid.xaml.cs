/*
 * Code-behind for a user control that only loads its XAML layout.
 */
using System.Windows.Controls;
namespace ZENSANIA.DatabaseManager.View;
public partial class ServersGrid : UserControl {
    public ServersGrid() {
        InitializeComponent();
    }
}
