/*
 * Probes a SQL Server database over a fresh connection per call and reports the outcome as a
 * DatabaseConnectionCheckResult or a nullable flag. CheckG3Async opens the connection, reads the
 * AppVersion entry from SYS_LOG, then loads users on the same connection and builds a message
 * whose tail depends on the user load. CheckG2Async only tests whether the STAMM_SCRIPTS user
 * table exists, and UserCanExportScriptDocumentationAsync maps one rights query to true, false or
 * null. Each public method rethrows cancellation, while other exceptions become a not-connected
 * result or null.
 */
using Microsoft.Data.SqlClient;

namespace NormeRex.G3.Trolley.Services.Database;

public sealed class DatabaseConnectionService : IDatabaseConnectionService
{
    private const string AppVersionEvent = "AppVersion";
    /// <summary>
    /// A version equal to this string is handled like a missing one, so the result carries a null
    /// Version.
    /// </summary>
    private const string InvalidVersion = "0.0.0.0";
    private const string G3VersionQuery = """
        SELECT TOP 1 DATA_1
        FROM SYS_LOG
        WHERE EVENT = @event
        """;
    /// <summary>
    /// Null or blank names are filtered in SQL, which lets LoadG3UsersAsync call GetString on
    /// column 1 without a null check; column 0 is read as a Guid.
    /// </summary>
    private const string G3UsersQuery = """
        SELECT SYS_BENUTZER_ID, USERNAME
        FROM SYS_BENUTZER
        WHERE USERNAME IS NOT NULL AND LTRIM(RTRIM(USERNAME)) <> ''
        ORDER BY USERNAME
        """;
    /// <summary>
    /// OBJECT_ID with type N'U' yields NULL unless a user table of that name exists, so a view
    /// named STAMM_SCRIPTS does not count.
    /// </summary>
    private const string G2StammScriptsTableQuery = "SELECT OBJECT_ID(N'STAMM_SCRIPTS', N'U')";
    /// <summary>
    /// Yields 1 when any group the user belongs to holds either listed action on
    /// DocumentationFiles, otherwise 0; a user with no group rows gets 0.
    /// </summary>
    private const string ScriptDocumentationExportRightsQuery = """
        SELECT CASE WHEN EXISTS (
            SELECT 1
            FROM SYS_GROUPRIGHTS AS gr
            INNER JOIN SYS_BENUTZERGRP AS bg
                ON bg.SYS_USERGROUP_ID = gr.SYS_USERGROUP_ID
            WHERE bg.SYS_BENUTZER_ID = @userId
              AND gr.RESOURCE = N'DocumentationFiles'
              AND gr.ACTION IN (
                  N'SeeScriptDocumentation',
                  N'ManageScriptDocumentation')
        ) THEN 1 ELSE 0 END
        """;

    public async Task<DatabaseConnectionCheckResult> CheckG3Async(string connectionString, CancellationToken cancellationToken = default)
    {
        // Computed before the try so the failure message can still name server and database when
        // opening throws.
        var connectionInfo = GetConnectionInfo(connectionString);

        try
        {
            await using var connection = new SqlConnection(connectionString);
            await connection.OpenAsync(cancellationToken).ConfigureAwait(false);

            string? version = null;
            // Kept apart from an empty version so the two messages differ; both still return a
            // connected result with a null Version.
            var versionReadFailed = false;
            try
            {
                await using var command = new SqlCommand(G3VersionQuery, connection);
                command.Parameters.AddWithValue("@event", AppVersionEvent);
                // A null result (no matching row) or a non-string value leaves version null.
                if (await command.ExecuteScalarAsync(cancellationToken).ConfigureAwait(false) is string raw &&
                    !string.IsNullOrWhiteSpace(raw))
                {
                    version = raw.Trim();
                }
            }
            catch (SqlException)
            {
                // Only SqlException lands here; any other error reaches the outer catch and
                // reports the database as not connected.
                versionReadFailed = true;
            }

            var usersLoadFailed = false;
            // Runs even after a failed version read; null means the users query threw, which is
            // reported differently from an empty list.
            var loadedUsers = await LoadG3UsersAsync(connection, cancellationToken).ConfigureAwait(false);
            usersLoadFailed = loadedUsers is null;
            var users = loadedUsers ?? [];

            if (versionReadFailed)
            {
                var message = $"Connected to {connectionInfo}, but could not read NormeRex version. This may not be a valid G3 database.";
                // Every connected G3 outcome passes true for IsG2Database, so IsValidG2Database is
                // true for these results.
                return new DatabaseConnectionCheckResult(true, null, AppendUserLoadMessage(message, users, usersLoadFailed), users, true);
            }

            if (string.IsNullOrWhiteSpace(version) || version == InvalidVersion)
            {
                var message = $"Connected to {connectionInfo}, but no valid NormeRex version was found. This may not be a valid G3 database.";
                return new DatabaseConnectionCheckResult(true, null, AppendUserLoadMessage(message, users, usersLoadFailed), users, true);
            }

            var successMessage = $"Connected to {connectionInfo}. NormeRex version: {version}.";
            return new DatabaseConnectionCheckResult(true, version, AppendUserLoadMessage(successMessage, users, usersLoadFailed), users, true);
        }
        catch (OperationCanceledException)
        {
            // Cancellation propagates instead of being turned into a failed result.
            throw;
        }
        catch (Exception ex)
        {
            // Any other failure, such as a rejected connection string or a login error, gives
            // IsConnected false with the exception text.
            return new DatabaseConnectionCheckResult(false, null, $"Failed to connect to {connectionInfo}: {ex.Message}");
        }
    }

    public async Task<DatabaseConnectionCheckResult> CheckG2Async(string connectionString, CancellationToken cancellationToken = default)
    {
        var connectionInfo = GetConnectionInfo(connectionString);

        try
        {
            await using var connection = new SqlConnection(connectionString);
            await connection.OpenAsync(cancellationToken).ConfigureAwait(false);

            var hasStammScripts = await HasG2StammScriptsTableAsync(connection, cancellationToken).ConfigureAwait(false);
            if (!hasStammScripts)
            {
                var message = $"Connected to {connectionInfo}, but this is not a valid G2 database (table STAMM_SCRIPTS was not found).";
                // The four-argument constructor sets IsG2Database false, so IsValidG2Database is
                // false although IsConnected is true.
                return new DatabaseConnectionCheckResult(true, null, message, false);
            }

            return new DatabaseConnectionCheckResult(true, null, $"Connected to {connectionInfo}.");
        }
        catch (OperationCanceledException)
        {
            throw;
        }
        catch (Exception ex)
        {
            return new DatabaseConnectionCheckResult(false, null, $"Failed to connect to {connectionInfo}: {ex.Message}");
        }
    }

    public async Task<bool?> UserCanExportScriptDocumentationAsync(
        string connectionString,
        Guid userId,
        CancellationToken cancellationToken = default)
    {
        // Returns null without opening a connection; null means unknown, as opposed to false for a
        // missing right.
        if (string.IsNullOrWhiteSpace(connectionString) || userId == Guid.Empty)
        {
            return null;
        }

        try
        {
            await using var connection = new SqlConnection(connectionString);
            await connection.OpenAsync(cancellationToken).ConfigureAwait(false);

            await using var command = new SqlCommand(ScriptDocumentationExportRightsQuery, connection);
            command.Parameters.AddWithValue("@userId", userId);

            var scalar = await command.ExecuteScalarAsync(cancellationToken).ConfigureAwait(false);
            return ReadExistsFlag(scalar);
        }
        catch (OperationCanceledException)
        {
            throw;
        }
        catch (Exception)
        {
            // Connection and query errors also yield null, so callers see the same value as for
            // empty input.
            return null;
        }
    }

    /// <summary>
    /// The CASE expression produces an int, so the int branch is the usual path; any other type,
    /// including null or DBNull, maps to null.
    /// </summary>
    private static bool? ReadExistsFlag(object? result) =>
        result switch
        {
            bool b => b,
            int i => i != 0,
            long l => l != 0,
            short s => s != 0,
            byte b => b != 0,
            _ => null
        };

    private static async Task<bool> HasG2StammScriptsTableAsync(SqlConnection connection, CancellationToken cancellationToken)
    {
        await using var command = new SqlCommand(G2StammScriptsTableQuery, connection);
        var result = await command.ExecuteScalarAsync(cancellationToken).ConfigureAwait(false);
        // A SQL NULL arrives as DBNull.Value, not null, so both checks are needed; a missing table
        // gives DBNull and thus false.
        return result is not null && result != DBNull.Value;
    }

    private static async Task<IReadOnlyList<G3User>?> LoadG3UsersAsync(SqlConnection connection, CancellationToken cancellationToken)
    {
        try
        {
            await using var command = new SqlCommand(G3UsersQuery, connection);
            await using var reader = await command.ExecuteReaderAsync(cancellationToken).ConfigureAwait(false);
            var users = new List<G3User>();
            while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
            {
                var id = reader.GetGuid(0);
                // The SQL filter trims only spaces, while this Trim removes all whitespace, so a
                // name made only of other whitespace is stored as empty.
                var userName = reader.GetString(1).Trim();
                users.Add(new G3User(id, userName));
            }

            return users;
        }
        catch (SqlException)
        {
            // Null tells CheckG3Async the load failed, so it appends the failure text instead of
            // reporting zero users.
            return null;
        }
    }

    private static string AppendUserLoadMessage(string message, IReadOnlyList<G3User> users, bool usersLoadFailed)
    {
        // Failure wins over the count; an empty list adds nothing, while for example 3 users
        // append " Loaded 3 user(s).".
        if (usersLoadFailed)
        {
            return $"{message} Could not load NormeRex users.";
        }

        return users.Count > 0
            ? $"{message} Loaded {users.Count} user(s)."
            : message;
    }

    /// <summary>
    /// Used only for messages: "Data Source=HOST\INST;Initial Catalog=Db" gives "HOST\INST/Db", and
    /// blank parts become placeholders.
    /// </summary>
    private static string GetConnectionInfo(string connectionString)
    {
        try
        {
            var builder = new SqlConnectionStringBuilder(connectionString);
            var server = string.IsNullOrWhiteSpace(builder.DataSource) ? "(unknown server)" : builder.DataSource;
            var database = string.IsNullOrWhiteSpace(builder.InitialCatalog) ? "(unknown database)" : builder.InitialCatalog;
            return $"{server}/{database}";
        }
        catch
        {
            // A string the builder rejects gives "(unknown)", so this call, made before the
            // callers' try blocks, does not throw.
            return "(unknown)";
        }
    }
}
