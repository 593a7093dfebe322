/*
 * Observable per-location snapshot of workbench settings: database connection strings, G3 version,
 * target SQL Server version, last chosen G3 user, chosen script repository and export switches.
 * [ObservableProperty] makes the toolkit's source generator emit public change-notifying
 * properties from these fields, which is why the class is partial.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.SqlServer.Management.Smo;

namespace NormeRex.G3.Trolley.Settings
{
    public partial class WorkbenchLocationSettings : ObservableObject
    {
        [ObservableProperty]
        private string _g2DatabaseConnectionString = string.Empty;

        [ObservableProperty]
        private string _g3DatabaseConnectionString = string.Empty;

        [ObservableProperty]
        private string _g3Version = string.Empty;

        [ObservableProperty]
        private SqlServerVersion _targetSqlServerVersion = SqlServerVersion.Version170;

        [ObservableProperty]
        private Guid _g3LastSelectedUserId;

        [ObservableProperty]
        private string _g3LastSelectedUserLoginName = string.Empty;

        [ObservableProperty]
        private string _selectedCustomerScriptRepository = string.Empty;

        /// <summary>
        /// Export defaults on a new instance: G2 data off, G3 data on, empty G2 scripts skipped, G2
        /// Excel templates on.
        /// </summary>
        [ObservableProperty]
        private bool _isExportG2DataEnabled;

        [ObservableProperty]
        private bool _isExportG3DataEnabled = true;

        [ObservableProperty]
        private bool _skipEmptyG2Scripts = true;

        [ObservableProperty]
        private bool _isExportG2ExcelTemplatesEnabled = true;
    }
}
