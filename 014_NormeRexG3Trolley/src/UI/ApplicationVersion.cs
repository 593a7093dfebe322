using System.Diagnostics;
using System.Reflection;

namespace NormeRex.G3.Trolley.UI;

/// <summary>
/// Canonical Trolley title-bar product text and version resolution.
/// </summary>
public static class ApplicationVersion
{
    /// <summary>Trolley product name without a version suffix (UIA / automation).</summary>
    public const string ProductName = "NormeRex G3 Trolley";

    /// <summary><c>AutomationProperties.Name</c> on <c>MainWindow</c>.</summary>
    public const string MainWindowAutomationName = "Trolley";

    /// <summary>
    /// User-facing main window title: <c>NormeRex G3 Trolley v</c> plus
    /// <see cref="SemanticVersion"/>.
    /// </summary>
    public static string WindowTitle => $"{ProductName} v{SemanticVersion}";

    /// <summary>
    /// Semantic version sourced from assembly metadata.
    /// Prefers informational version, then file version, then assembly version.
    /// </summary>
    public static string SemanticVersion => GetSemanticVersion();

    /// <summary>
    /// Nothing is cached, so assembly metadata is re-read on every SemanticVersion or WindowTitle
    /// access.
    /// </summary>
    private static string GetSemanticVersion()
    {
        var assembly = Assembly.GetExecutingAssembly();

        if (TryNormalizeVersionString(
                assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion,
                out var fromInformational))
        {
            return fromInformational;
        }

        // Location is empty for single-file published apps, so the file-version lookup is skipped
        // there.
        if (!string.IsNullOrEmpty(assembly.Location) &&
            TryNormalizeVersionString(FileVersionInfo.GetVersionInfo(assembly.Location).ProductVersion, out var fromFile))
        {
            return fromFile;
        }

        var assemblyVersion = assembly.GetName().Version;
        if (assemblyVersion is null)
        {
            // Fixed fallback, so the title always carries some version text.
            return "0.0.0";
        }

        return FormatAssemblyVersion(assemblyVersion);
    }

    private static bool TryNormalizeVersionString(string? value, out string normalized)
    {
        normalized = string.Empty;
        if (string.IsNullOrWhiteSpace(value))
        {
            return false;
        }

        var trimmed = value.Trim();
        // Drops build metadata after '+', for example "1.4.2+abc123" becomes "1.4.2". A prerelease
        // suffix such as "-beta" still fails Version.TryParse, and the next source is tried.
        var metadataIndex = trimmed.IndexOf('+', StringComparison.Ordinal);
        if (metadataIndex >= 0)
        {
            trimmed = trimmed[..metadataIndex];
        }

        if (!Version.TryParse(trimmed, out var version))
        {
            return false;
        }

        normalized = FormatAssemblyVersion(version);
        return true;
    }

    private static string FormatAssemblyVersion(Version version)
    {
        if (version.Revision > 0)
        {
            return $"{version.Major}.{version.Minor}.{version.Build}.{version.Revision}";
        }

        if (version.Build > 0)
        {
            return $"{version.Major}.{version.Minor}.{version.Build}";
        }

        return $"{version.Major}.{version.Minor}.0";
    }
}
