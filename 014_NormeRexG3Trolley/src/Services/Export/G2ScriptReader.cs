/*
 * Loads every STAMM_SCRIPTS row into memory in one pass. Nulls become empty strings or an empty
 * byte array, and rows without a name are dropped. Only the name is trimmed; type and DATST keep
 * their spacing, which the deduplicator and type mapper trim themselves. No exceptions are caught,
 * so connection and query errors reach the caller.
 */
using Microsoft.Data.SqlClient;

namespace NormeRex.G3.Trolley.Services.Export;

/// <summary>
/// Reads STAMM_SCRIPTS from the customer database.
/// </summary>
public sealed class G2ScriptReader : IG2ScriptReader
{
    private const string ScriptsQuery = """
        SELECT TYP, NAME, SCRIPT, DATST
        FROM STAMM_SCRIPTS
        """;

    public async Task<IReadOnlyList<G2Script>> ReadAllAsync(
        string connectionString,
        CancellationToken cancellationToken = default)
    {
        var scripts = new List<G2Script>();

        await using var connection = new SqlConnection(connectionString);
        await connection.OpenAsync(cancellationToken).ConfigureAwait(false);

        await using var command = new SqlCommand(ScriptsQuery, connection);
        await using var reader = await command.ExecuteReaderAsync(cancellationToken).ConfigureAwait(false);

        while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
        {
            var type = reader.IsDBNull(0) ? string.Empty : reader.GetString(0);
            var name = reader.IsDBNull(1) ? string.Empty : reader.GetString(1);
            if (string.IsNullOrWhiteSpace(name))
            {
                continue;
            }

            byte[] scriptBytes;
            if (reader.IsDBNull(2))
            {
                scriptBytes = [];
            }
            else
            {
                // A null buffer makes GetBytes return the total length, which sizes the array that
                // the second call reads in full.
                var length = (int)reader.GetBytes(2, 0, null, 0, 0);
                if (length == 0)
                {
                    scriptBytes = [];
                }
                else
                {
                    scriptBytes = new byte[length];
                    reader.GetBytes(2, 0, scriptBytes, 0, length);
                }
            }

            // A null DATST becomes empty, and an empty DATST never wins over another row during
            // deduplication.
            var datst = reader.IsDBNull(3) ? string.Empty : reader.GetString(3);
            scripts.Add(new G2Script(type, name.Trim(), scriptBytes, datst));
        }

        return scripts;
    }
}
