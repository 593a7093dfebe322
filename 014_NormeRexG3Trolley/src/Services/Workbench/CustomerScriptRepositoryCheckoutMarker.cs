/*
 * Saves and loads a small JSON record of the customer name and repository URL in the workbench
 * root.
 */
using System.IO;
using System.Text.Json;

namespace NormeRex.G3.Trolley.Services.Workbench;

/// <summary>
/// Marker file <c>CustomerScriptsRepository.url</c> under the workbench that records
/// the customer name and the ZENSANIA URL of the customer script repository.
/// </summary>
public static class CustomerScriptRepositoryCheckoutMarker
{
    public const string MarkerFileName = "CustomerScriptsRepository.url";

    public static void Write(string workbenchRoot, string customerName, string repositoryUrl)
    {
        string path = Path.Combine(workbenchRoot, MarkerFileName);
        MarkerPayload payload = new(CustomerName: customerName, RepositoryUrl: repositoryUrl);
        // Overwrites any earlier marker, so only the last customer written is kept.
        System.IO.File.WriteAllText(path, JsonSerializer.Serialize(payload));
    }

    public static MarkerPayload? TryRead(string workbenchRoot)
    {
        string path = Path.Combine(workbenchRoot, MarkerFileName);
        if (!System.IO.File.Exists(path))
        {
            return null;
        }

        try
        {
            return JsonSerializer.Deserialize<MarkerPayload>(System.IO.File.ReadAllText(path));
        }
        catch
        {
            // Any read or parse error gives null, the same answer as a missing file.
            return null;
        }
    }

    /// <summary>
    /// The property names become the JSON keys, so renaming them breaks markers that already exist.
    /// </summary>
    public sealed record MarkerPayload(string CustomerName, string RepositoryUrl);
}
