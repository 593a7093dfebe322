/*
 * Filters the connection list by the view model's search text. Each keystroke in the search box
 * refreshes the collection view, which runs the filter again on every item.
 */
using System;
using System.Windows.Controls;
using System.Windows.Data;
using ZENSANIA.DatabaseManager.Contracts.Model;
using ZENSANIA.DatabaseManager.ViewModel;

namespace ZENSANIA.DatabaseManager.View
{
    public partial class SqlServersGrid : UserControl
    {
        public SqlServersGrid()
        {
            InitializeComponent();
        }

        private void ConnectionsViewSource_OnFilter(object sender, FilterEventArgs e)
        {
            // With no view model or blank search text, every item is shown.
            if (DataContext is not SqlServersGridViewModel vm || string.IsNullOrWhiteSpace(vm.SearchText))
            {
                e.Accepted = true;
                return;
            }

            var text = vm.SearchText.Trim();
            // The search text is trimmed and matched case-insensitively against name or address.
            // For example, " sql " becomes "sql" and matches a name "ProdSQL". Items that are not
            // connections are hidden.
            e.Accepted = e.Item is SQLServerConnection connection
             && (connection.Name?.Contains(text, StringComparison.OrdinalIgnoreCase) == true
              || connection.ServerAdress?.Contains(text, StringComparison.OrdinalIgnoreCase) == true);
        }

        private void SearchBox_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (Resources["ConnectionsViewSource"] is CollectionViewSource view)
            {
                // Refresh applies the filter again; without it, new search text would not change
                // the list.
                view.View?.Refresh();
            }
        }
    }
}
