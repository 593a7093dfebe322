/*
 * Moves the same eleven workbench values between the main Settings object and a
 * WorkbenchLocationSettings snapshot, in both directions, and builds a default snapshot. A value
 * added to one method must also be added to the other and to WorkbenchLocationSettings, or it will
 * be lost on a round trip.
 */
using Microsoft.SqlServer.Management.Smo;

namespace NormeRex.G3.Trolley.Settings
{
    internal static class WorkbenchLocationSettingsMapper
    {
        /// <summary>
        /// Builds a new snapshot from the current settings; string fields are immutable, so later
        /// edits to Settings do not change this snapshot.
        /// </summary>
        public static WorkbenchLocationSettings CaptureFrom(Settings settings)
        {
            return new WorkbenchLocationSettings
            {
                G2DatabaseConnectionString = settings.G2DatabaseConnectionString,
                G3DatabaseConnectionString = settings.G3DatabaseConnectionString,
                G3Version = settings.G3Version,
                TargetSqlServerVersion = settings.TargetSqlServerVersion,
                G3LastSelectedUserId = settings.G3LastSelectedUserId,
                G3LastSelectedUserLoginName = settings.G3LastSelectedUserLoginName,
                SelectedCustomerScriptRepository = settings.SelectedCustomerScriptRepository,
                IsExportG2DataEnabled = settings.IsExportG2DataEnabled,
                IsExportG3DataEnabled = settings.IsExportG3DataEnabled,
                SkipEmptyG2Scripts = settings.SkipEmptyG2Scripts,
                IsExportG2ExcelTemplatesEnabled = settings.IsExportG2ExcelTemplatesEnabled
            };
        }

        /// <summary>
        /// Overwrites the eleven matching Settings values with the snapshot's, including empty
        /// strings and Guid.Empty, so applying a default snapshot clears the connection strings and
        /// the last selected user.
        /// </summary>
        public static void ApplyTo(Settings settings, WorkbenchLocationSettings location)
        {
            settings.G2DatabaseConnectionString = location.G2DatabaseConnectionString;
            settings.G3DatabaseConnectionString = location.G3DatabaseConnectionString;
            settings.G3Version = location.G3Version;
            settings.TargetSqlServerVersion = location.TargetSqlServerVersion;
            settings.G3LastSelectedUserId = location.G3LastSelectedUserId;
            settings.G3LastSelectedUserLoginName = location.G3LastSelectedUserLoginName;
            settings.SelectedCustomerScriptRepository = location.SelectedCustomerScriptRepository;
            settings.IsExportG2DataEnabled = location.IsExportG2DataEnabled;
            settings.IsExportG3DataEnabled = location.IsExportG3DataEnabled;
            settings.SkipEmptyG2Scripts = location.SkipEmptyG2Scripts;
            settings.IsExportG2ExcelTemplatesEnabled = location.IsExportG2ExcelTemplatesEnabled;
        }

        /// <summary>
        /// The explicit values repeat the field initializers of WorkbenchLocationSettings; every
        /// other value keeps its initializer, such as empty strings and Guid.Empty.
        /// </summary>
        public static WorkbenchLocationSettings CreateDefaults()
        {
            return new WorkbenchLocationSettings
            {
                IsExportG3DataEnabled = true,
                IsExportG2DataEnabled = false,
                SkipEmptyG2Scripts = true,
                IsExportG2ExcelTemplatesEnabled = true,
                TargetSqlServerVersion = SqlServerVersion.Version170
            };
        }
    }
}
