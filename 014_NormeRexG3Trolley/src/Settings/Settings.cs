/*
 * Holds the persisted application settings as observable properties, and upgrades an older loaded
 * instance in place. Migrate compares the stored AppVersion with StaticAppSettings.AppVersion,
 * runs each upgrade step the stored version still lacks, stamps the current version, and returns
 * true when a step ran so the caller can save. The workbench step files the current workbench
 * path's settings under its normalized path in WorkbenchLocations and in the history.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.SqlServer.Management.Smo;
using System.Collections.Generic;

namespace NormeRex.G3.Trolley.Settings;

public partial class Settings : ObservableObject
{
    [ObservableProperty]
    private int _appVersion;

    [ObservableProperty]
    private string _workbenchRepositoryPath = string.Empty;

    [ObservableProperty]
    private List<string> _workbenchRepositoryHistory = new();

    /// <summary>
    /// Saved information for every recently used workbench location, keyed by
    /// the normalized workbench root path.
    /// </summary>
    [ObservableProperty]
    private Dictionary<string, WorkbenchLocationSettings> _workbenchLocations = new(StringComparer.OrdinalIgnoreCase);

    [ObservableProperty]
    private string _normeRexExecutablePath = string.Empty;

    [ObservableProperty]
    private List<string> _normeRexExecutableHistory = new();

    [ObservableProperty]
    private string _customerScriptsRepositoryPath = string.Empty;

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

    [ObservableProperty]
    private bool _useDarkMode;

    [ObservableProperty]
    private ThemePreference _themePreference = ThemePreference.Auto;

    [ObservableProperty]
    private int _debuggerAttachTimeoutSeconds = 300;

    [ObservableProperty]
    private bool _isExportG2DataEnabled;

    [ObservableProperty]
    private bool _isExportG3DataEnabled = true;

    [ObservableProperty]
    private bool _skipEmptyG2Scripts = true;

    [ObservableProperty]
    private bool _isExportG2ExcelTemplatesEnabled = true;

    /// <summary>
    /// A loaded settings file hands in a dictionary with the default comparer; the keys stay case
    /// insensitive like the workbench paths they stand for.
    /// </summary>
    partial void OnWorkbenchLocationsChanged(Dictionary<string, WorkbenchLocationSettings> value)
    {
        // Assigning WorkbenchLocations re-enters this handler; the copy already uses
        // OrdinalIgnoreCase, so the second call stops here. If keys differ only by case, the copy
        // constructor throws ArgumentException.
        if (value is not null && value.Comparer != StringComparer.OrdinalIgnoreCase)
        {
            WorkbenchLocations = new Dictionary<string, WorkbenchLocationSettings>(value, StringComparer.OrdinalIgnoreCase);
        }
    }
}

/// <summary>
/// Upgrades persisted settings between application versions.
/// </summary>
internal static class SettingsMigration
{
    public static bool Migrate(Settings settings)
    {
        // Settings at the current version or newer are left alone, so AppVersion is never lowered
        // and nothing is saved.
        if (settings.AppVersion >= StaticAppSettings.AppVersion)
        {
            return false;
        }

        var migrated = false;

        // Steps are cumulative, so a version 1 file runs both. The old boolean becomes the enum:
        // true maps to Dark, false to Light.
        if (settings.AppVersion < 2)
        {
            settings.ThemePreference = settings.UseDarkMode ? ThemePreference.Dark : ThemePreference.Light;
            migrated = true;
        }

        if (settings.AppVersion < 3)
        {
            migrated |= MigrateToWorkbenchLocations(settings);
        }

        settings.AppVersion = StaticAppSettings.AppVersion;

        return migrated;
    }

    private static bool MigrateToWorkbenchLocations(Settings settings)
    {
        // A loaded file may hold null collections, which the later lookups and Insert would fail
        // on.
        settings.WorkbenchRepositoryHistory ??= new List<string>();
        settings.WorkbenchLocations ??= new Dictionary<string, WorkbenchLocationSettings>(StringComparer.OrdinalIgnoreCase);

        // Trims whitespace and trailing separators, e.g. " C:\wb\ " becomes "C:\wb". With no path
        // there is nothing to capture, but true is still returned so the version bump gets saved.
        var workbenchPath = WorkbenchLocationPath.Normalize(settings.WorkbenchRepositoryPath);
        if (string.IsNullOrEmpty(workbenchPath))
        {
            return true;
        }

        // An entry already stored for this path is kept rather than overwritten.
        if (!settings.WorkbenchLocations.ContainsKey(workbenchPath))
        {
            settings.WorkbenchLocations[workbenchPath] = WorkbenchLocationSettingsMapper.CaptureFrom(settings);
        }

        // Matching is case insensitive after normalizing, so "c:\WB\" counts as present; a new
        // path goes first as the most recent.
        if (!settings.WorkbenchRepositoryHistory.Any(path => WorkbenchLocationPath.Equals(path, workbenchPath)))
        {
            settings.WorkbenchRepositoryHistory.Insert(0, workbenchPath);
        }

        return true;
    }
}
