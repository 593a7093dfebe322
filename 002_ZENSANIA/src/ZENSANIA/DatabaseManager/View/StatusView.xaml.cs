/*
 * Code-behind of the status view that only loads its XAML.
 */
using System.Windows.Controls;

namespace ZENSANIA.DatabaseManager.View
{
    public partial class StatusView : UserControl
    {
        public StatusView()
        {
            InitializeComponent();
        }
    }
}
