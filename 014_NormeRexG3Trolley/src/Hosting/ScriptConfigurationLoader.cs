/*
 * Builds the process-wide script configuration from JSON files in the folder of a given
 * executable. It starts from a fresh ScriptConfiguration that Statics and StaticData share. It
 * then merges the using lists and external assemblies from each file that exists and rewrites
 * local-folder assembly names into full paths.
 */
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using ZENSANIA.NormeRex.Common.CommonTypes.Settings;
using ZENSANIA.DataTransfer.Model.Scripts;
using ScriptingToolsAndUtilities;

namespace NormeRex.G3.Trolley.Hosting;

internal static class ScriptConfigurationLoader
{
    /// <summary>
    /// Read in this order. Later files append rather than replace, so an entry present in both a
    /// default and a custom file appears twice.
    /// </summary>
    private static readonly string[] ScriptConfigurationFileNames =
    {
        "script.default.json",
        "config/script.default.json",
        "script.json",
        "config/script.json"
    };

    public static void LoadFromNormeRexDirectory(string normeRexExecutablePath)
    {
        string normeRexDirectory = Path.GetDirectoryName(Path.GetFullPath(normeRexExecutablePath))
            ?? throw new InvalidOperationException("Could not determine NormeRex installation directory.");

        // Replacing the object discards anything loaded by an earlier call. Both statics point at
        // the same instance, so later additions show through both.
        Statics.ScriptConfiguration = new ScriptConfiguration();
        StaticData.ScriptConfiguration = Statics.ScriptConfiguration;

        var options = new JsonSerializerOptions
        {
            PropertyNameCaseInsensitive = true
        };
        // Property names match regardless of case, and enum values may be written as names in the
        // JSON.
        options.Converters.Add(new JsonStringEnumConverter());

        foreach (string scriptConfigurationFileName in ScriptConfigurationFileNames)
        {
            string scriptConfigurationPath = Path.Combine(normeRexDirectory, scriptConfigurationFileName);
            if (!File.Exists(scriptConfigurationPath))
                continue;

            ScriptConfiguration? configuration = JsonSerializer.Deserialize<ScriptConfiguration>(
                File.ReadAllText(scriptConfigurationPath),
                options);
            // A file that holds only null deserializes to null and is skipped; invalid JSON throws
            // a JsonException.
            if (configuration == null)
                continue;

            if (configuration.AdditionalUsings != null)
                Statics.ScriptConfiguration.AdditionalUsings.AddRange(configuration.AdditionalUsings);

            if (configuration.ExternalAssemblies != null)
                Statics.ScriptConfiguration.ExternalAssemblies.AddRange(configuration.ExternalAssemblies);
        }

        ResolveLocalFolderAssemblies(Statics.ScriptConfiguration, normeRexDirectory);
    }

    /// <summary>
    /// Changes only LocalFolder entries. Text after the first space is a flag: "Tools.dll
    /// -FetchLatestVersion", or a name that contains '*', resolves to the newest matching dll via
    /// ScriptingImportsHelper. Otherwise a relative "Tools.dll" becomes its full path in the
    /// install folder, and a rooted path is kept. Any flag text is dropped from the stored name.
    /// </summary>
    internal static void ResolveLocalFolderAssemblies(ScriptConfiguration configuration, string normeRexDirectory)
    {
        foreach (ExternalAssembly externalAssembly in configuration.ExternalAssemblies)
        {
            if (externalAssembly.AssemblyLocation != AssemblyLocation.LocalFolder)
                continue;

            string[] nameParts = (externalAssembly.AssemblyName ?? string.Empty)
                .Split(" ", StringSplitOptions.RemoveEmptyEntries);
            string rawAssemblyName = nameParts.FirstOrDefault() ?? string.Empty;
            if (string.IsNullOrWhiteSpace(rawAssemblyName))
                continue;

            bool fetchLatestVersion = nameParts.Any(item => item.Equals("-FetchLatestVersion", StringComparison.OrdinalIgnoreCase))
                || rawAssemblyName.Contains('*');
            externalAssembly.AssemblyName = fetchLatestVersion
                ? ScriptingImportsHelper.GetNewestDllName(normeRexDirectory, rawAssemblyName)
                : Path.IsPathRooted(rawAssemblyName)
                    ? rawAssemblyName
                    : Path.GetFullPath(Path.Combine(normeRexDirectory, rawAssemblyName));
        }
    }
}
