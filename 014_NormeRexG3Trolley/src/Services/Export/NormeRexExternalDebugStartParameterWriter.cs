/*
 * Builds an encrypted /CryptedStartParameters argument carrying a connection string and
 * ExternalDebug settings. It writes that argument into the CryptedStartParameters element of
 * src/Peldetec.Local.props under the workbench's customer scripts. ConfigureExternalDebug checks
 * that the props file exists, builds the argument with BuildCryptedStartParametersArgument, then
 * replaces the element in place. Every outcome is reported as a WorkspaceOperationResult.
 */
using System.IO;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using ZENSANIA.DataTransfer.DTO.LB;
using ZENSANIA.NormeRex.Common.CommonTypes.Utilities;
using NormeRex.G3.Trolley.Services.Workbench;

using ExternalDebugDto = ZENSANIA.DataTransfer.DTO.LB.ExternalDebug;

namespace NormeRex.G3.Trolley.Services.Export;

/// <summary>
/// Keeps the local debug property in the simplest supported calling shape: write one complete, encrypted
/// startup argument.
/// </summary>
public sealed class NormeRexExternalDebugStartParameterWriter : INormeRexExternalDebugStartParameterWriter
{
    public const string PeldetecLocalPropsRelativePath = "src/Peldetec.Local.props";

    /// <summary>
    /// Matches either a self-closing element or an opening tag through the nearest closing tag,
    /// with [\s\S] letting the content span lines. Replace rewrites every match in the file.
    /// </summary>
    private static readonly Regex CryptedStartParametersElementRegex = new(
        @"<CryptedStartParameters(?:\s*/>|>[\s\S]*?</CryptedStartParameters>)",
        RegexOptions.CultureInvariant);

    internal static readonly byte[] CryptedStartParameterKeyBytes = Encoding.UTF8.GetBytes("KEY-PLACEHOLDER!");

    /// <summary>
    /// A null naming policy keeps the DTO's property names exactly as declared. Unindented output
    /// keeps the JSON on one line inside the payload.
    /// </summary>
    private static readonly JsonSerializerOptions ExternalDebugJsonOptions = new()
    {
        PropertyNamingPolicy = null,
        WriteIndented = false
    };

    public WorkspaceOperationResult ConfigureExternalDebug(string normeRexExecutablePath, string workbenchRoot,
        string g3DatabaseConnectionString, int debuggerAttachTimeoutSeconds = 300)
    {
        var messages = new List<string>();
        var propsPath = Path.Combine(WorkbenchLayout.CustomerScriptsPath(workbenchRoot), PeldetecLocalPropsRelativePath);
        // A missing file fails before anything is built or written.
        if (!File.Exists(propsPath))
        {
            messages.Add($"Could not configure ExternalDebug start parameter: '{PeldetecLocalPropsRelativePath}' was not found.");
            return new WorkspaceOperationResult(false, messages);
        }

        try
        {
            // Only IOException is caught below, so failures from serialisation or encryption reach
            // the caller.
            var value = BuildCryptedStartParametersArgument(normeRexExecutablePath, workbenchRoot,
                g3DatabaseConnectionString, debuggerAttachTimeoutSeconds);
            var contents = File.ReadAllText(propsPath);
            // When the element is absent the file is left as it was; no new element is added.
            if (!CryptedStartParametersElementRegex.IsMatch(contents))
            {
                messages.Add($"Could not configure ExternalDebug start parameter: <CryptedStartParameters> was not found in '{PeldetecLocalPropsRelativePath}'.");
                return new WorkspaceOperationResult(false, messages);
            }
            var updated = CryptedStartParametersElementRegex.Replace(contents, $"<CryptedStartParameters>{value}</CryptedStartParameters>");
            File.WriteAllText(propsPath, updated);
            messages.Add($"Configured ExternalDebug start parameter in {propsPath}.");
            return new WorkspaceOperationResult(true, messages);
        }
        catch (IOException exception)
        {
            messages.Add($"Could not write ExternalDebug start parameter to '{propsPath}': {exception.Message}");
            return new WorkspaceOperationResult(false, messages);
        }
    }

    /// <summary>
    /// Returns the complete /CryptedStartParameters:&lt;encrypted payload&gt; value.
    /// </summary>
    public static string BuildCryptedStartParametersArgument(string normeRexExecutablePath, string workbenchRoot,
        string g3DatabaseConnectionString, int debuggerAttachTimeoutSeconds)
    {
        // Both paths are made absolute against the current directory, so the payload does not
        // depend on where the host later starts.
        var scriptsSourceDirectoryPath = Path.GetFullPath(WorkbenchLayout.CustomerScriptsPath(workbenchRoot));
        var hostApplicationPath = Path.GetFullPath(normeRexExecutablePath);
        var externalDebug = new ExternalDebugDto
        {
            IsEnabled = true,
            ScriptsSourceDirectoryPath = scriptsSourceDirectoryPath,
            HostApplicationPath = hostApplicationPath,
            DebuggerAttachTimeoutSeconds = debuggerAttachTimeoutSeconds
        };
        var externalDebugJson = JsonSerializer.Serialize(externalDebug, ExternalDebugJsonOptions);
        // Three segments joined by '|', each written as key+value: CientMode with FAT, the
        // connection string as given, and the ExternalDebug JSON.
        var legacySerializedPayload = "CientMode+FAT|ConnectionString+" + g3DatabaseConnectionString + "|ExternalDebug+" + externalDebugJson;
        var encryptedParameter = new Cryptography().Encrypt(legacySerializedPayload, CryptedStartParameterKeyBytes);
        return "/CryptedStartParameters:" + encryptedParameter;
    }
}
