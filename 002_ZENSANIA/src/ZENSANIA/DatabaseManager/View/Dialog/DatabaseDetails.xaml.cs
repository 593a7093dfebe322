/*
 * Code-behind for a details window that only loads its markup and closes on the close button.
 */
using System.Windows;
using Wpf.Ui.Controls;

namespace ZENSANIA.DatabaseManager.View.Dialog
{
    /// <summary>
    /// Interactionslogic for DatabaseDetails.xaml
    /// </summary>
    public partial class DatabaseDetails : FluentWindow
    {
        public DatabaseDetails()
        {
            InitializeComponent();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // DialogResult is left unset, so a ShowDialog caller receives false.
            Close();
        }
    }
}
