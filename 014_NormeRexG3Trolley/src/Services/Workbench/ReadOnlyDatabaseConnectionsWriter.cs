/*
 * Writes a JSON file into the workbench root that holds a fixed purpose note plus whichever
 * read-only G3 and G2 connection strings were given.
 */
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace NormeRex.G3.Trolley.Services.Workbench;

/// <summary>
/// Writes optional read-only database connections into the workbench.
/// </summary>
public static class ReadOnlyDatabaseConnectionsWriter
{
    public const string FileName = "ReadOnlyDatabaseConnections.json";

    private const string PurposeText =
        "Read only. Use these connections to query the databases this export read. Do not insert, update, or delete.";

    public static void Write(
        string workbenchRoot,
        string? readOnlyG3Connection,
        string? readOnlyG2Connection)
    {
        // The purpose note is always written, so with no connections the file still exists and
        // holds only that note.
        Payload payload = new(PurposeText);

        if (!string.IsNullOrWhiteSpace(readOnlyG3Connection))
        {
            payload.ReadOnlyG3Connection = readOnlyG3Connection;
        }

        if (!string.IsNullOrWhiteSpace(readOnlyG2Connection))
        {
            payload.ReadOnlyG2Connection = readOnlyG2Connection;
        }

        string path = WorkbenchLayout.ReadOnlyDatabaseConnectionsPath(workbenchRoot);
        // Unset connections stay null and are left out of the JSON, so a blank G2 string gives a
        // file with only Purpose and ReadOnlyG3Connection.
        string json = JsonSerializer.Serialize(
            payload,
            new JsonSerializerOptions
            {
                WriteIndented = true,
                DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull
            });

        // Replaces any file left from an earlier export.
        System.IO.File.WriteAllText(path, json);
    }

    private sealed class Payload
    {
        public Payload(string purpose)
        {
            Purpose = purpose;
        }

        public string Purpose { get; }

        public string? ReadOnlyG3Connection { get; set; }

        public string? ReadOnlyG2Connection { get; set; }
    }
}
