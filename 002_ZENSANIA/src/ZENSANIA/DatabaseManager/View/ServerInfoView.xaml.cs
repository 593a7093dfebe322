/*
 * Loads the server info view's markup; it has no logic.
 */
using System.Windows.Controls;

namespace ZENSANIA.DatabaseManager.View
{
    public partial class ServerInfoView : UserControl
    {
        public ServerInfoView()
        {
            InitializeComponent();
        }
    }
}
