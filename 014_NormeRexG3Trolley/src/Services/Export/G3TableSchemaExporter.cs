/*
 * Scripts every non-system table whose name starts with Z_ from the database behind a connection
 * string. It uses SMO with the requested SQL Server target version and mirrors the result as one
 * .sql file per table in CustomerScripts/Tables. Export resolves the database, sorts the tables,
 * and lets ScriptTables produce every script before any file is touched. It then hands the scripts
 * and the failures to WriteTableScripts. A hidden manifest in that directory lists the .sql files
 * the exporter owns, so only those are overwritten or deleted. Exceptions become a failed
 * WorkspaceOperationResult.
 */
using System.Data.Common;
using Microsoft.Data.SqlClient;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;
using NormeRex.G3.Trolley.Services.Workbench;

namespace NormeRex.G3.Trolley.Services.Export;

public sealed class G3TableSchemaExporter : IG3TableSchemaExporter
{
    private const string ManifestFileName = ".trolley-tables.index";
    private const string ScriptExtension = ".sql";

    /// <summary>Scripts Z_* tables with the targeted SQL Server generation and replaces Tables/ atomically.</summary>
    public WorkspaceOperationResult Export(string workbenchRoot, string connectionString, SqlServerVersion targetVersion)
    {
        try
        {
            string databaseName;
            // The plain connection is opened only to learn which database it lands in: the catalog
            // named in the connection string, or otherwise the login's default. It is closed
            // before SMO connects.
            using (var sqlConnection = new SqlConnection(connectionString))
            {
                sqlConnection.Open();
                databaseName = sqlConnection.Database;
            }
            if (string.IsNullOrWhiteSpace(databaseName))
            {
                return new WorkspaceOperationResult(false,
                    ["Z_ table export failed: the connection string needs a database name."]);
            }

            var smoConnectionString = BuildSmoConnectionString(connectionString, databaseName);
            var serverConnection = CreateServerConnection(smoConnectionString);
            try
            {
                var server = new Server(serverConnection);
                var database = server.Databases[databaseName];
                if (database == null)
                {
                    return new WorkspaceOperationResult(false,
                        [$"Z_ table export failed: database '{databaseName}' was not found."]);
                }

                // The prefix match is case-insensitive, so z_Orders is included. Ordering by
                // schema and then name keeps the file list and manifest in a stable order between
                // runs.
                var tables = database.Tables.Cast<Table>()
                    .Where(table => !table.IsSystemObject
                                    && table.Name.StartsWith("Z_", StringComparison.OrdinalIgnoreCase))
                    .OrderBy(table => table.Schema, StringComparer.OrdinalIgnoreCase)
                    .ThenBy(table => table.Name, StringComparer.OrdinalIgnoreCase)
                    .ToArray();
                // Runs before scripting. Two tables whose names differ only in letter case map to
                // the same case-insensitive file name, and they abort the export through the outer
                // catch rather than overwriting one file.
                EnsureUniqueFileNames(tables.Select(table => (table.Schema, table.Name)));

                // With schema-qualified names plus DriAll, Indexes and Triggers, each script
                // carries the table's keys, constraints, indexes and triggers alongside its CREATE
                // TABLE.
                var scripter = new Scripter(server);
                scripter.Options.TargetServerVersion = targetVersion;
                scripter.Options.SchemaQualify = true;
                scripter.Options.DriAll = true;
                scripter.Options.Indexes = true;
                scripter.Options.Triggers = true;

                // Each table is paired with a deferred call. ScriptTables decides when SMO runs,
                // so it can record one table's failure while the others are still scripted.
                var (scripts, failedTables) = ScriptTables(tables.Select(table =>
                    (table.Schema, table.Name, (Func<IEnumerable<string>>)(() => scripter.Script(new[] { table.Urn }).Cast<string>()))));
                // Failed tables are passed along so their previously exported files are kept
                // instead of being deleted as stale.
                WriteTableScripts(workbenchRoot, scripts, failedTables.Select(
                    static failure => (failure.Schema, failure.TableName)));
                var messages = new List<string>
                {
                    $"Exported {scripts.Count} of {tables.Length} Z_ table definition(s) for {targetVersion} to CustomerScripts/Tables."
                };
                messages.AddRange(failedTables.Select(static failure =>
                    $"Failed to script [{failure.Schema}].[{failure.TableName}]: {failure.Message}"));
                // Partial output is still written, but success requires no failures. For example,
                // 9 scripted of 10 gives false, with the count line plus one failure line.
                return new WorkspaceOperationResult(failedTables.Count == 0, messages);
            }
            finally
            {
                // Runs on every path out of the try, including the early return for a missing
                // database.
                serverConnection.Disconnect();
            }
        }
        catch (Exception exception)
        {
            return new WorkspaceOperationResult(false,
                [$"Z_ table export failed: {FormatExceptionChain(exception)}"]);
        }
    }

    internal static string BuildSmoConnectionString(string connectionString, string databaseName)
    {
        // Pins the catalog to the database the plain connection resolved and enables MARS, so one
        // connection can hold several open result sets while SMO reads metadata. The caller's
        // other settings are kept.
        var builder = new SqlConnectionStringBuilder(connectionString)
        {
            InitialCatalog = databaseName,
            MultipleActiveResultSets = true
        };
        return builder.ConnectionString;
    }

    internal static ServerConnection CreateServerConnection(string smoConnectionString) => new()
    {
        ConnectionString = smoConnectionString
    };

    /// <summary>
    /// Completes the entire SMO enumeration before any file mutation; a caller must never interleave
    /// scripting with writes that might need to roll back.
    /// </summary>
    internal static (IReadOnlyList<(string Schema, string TableName, IEnumerable<string> Batches)> Scripts,
        IReadOnlyList<(string Schema, string TableName, string Message)> FailedTables)
        ScriptTables(IEnumerable<(string Schema, string TableName, Func<IEnumerable<string>> CreateScript)> tables)
    {
        var scripts = new List<(string, string, IEnumerable<string>)>();
        var failures = new List<(string, string, string)>();
        foreach (var table in tables)
        {
            try
            {
                // ToArray forces the enumeration inside the try. An error that SMO raises lazily
                // therefore lands in this table's failure entry instead of surfacing while files
                // are written.
                scripts.Add((table.Schema, table.TableName, table.CreateScript().ToArray()));
            }
            catch (Exception exception)
            {
                failures.Add((table.Schema, table.TableName, FormatExceptionChain(exception)));
            }
        }

        return (scripts, failures);
    }

    /// <summary>Atomically applies a Z_ table scripts snapshot to Tables/ and its manifest.</summary>
    internal static void WriteTableScripts(string workbenchRoot,
        IEnumerable<(string Schema, string TableName, IEnumerable<string> Batches)> tables,
        IEnumerable<(string Schema, string TableName)>? failedTables = null)
    {
        // The inputs are materialised once, with each file name computed up front, so caller
        // enumerables are not re-run during the write.
        var tableSnapshot = tables.Select(table => new
        {
            FileName = GetFileName(table.Schema, table.TableName),
            table.Schema,
            table.TableName,
            table.Batches
        }).ToArray();
        var failedTableSnapshot = (failedTables ?? []).ToArray();
        // Failed tables also claim a file name, so they are checked with the scripted ones. Any
        // repeat throws before the disk changes.
        EnsureUniqueFileNames(tableSnapshot.Select(script => (script.Schema, script.TableName))
            .Concat(failedTableSnapshot));
        // Batches are joined by a line holding only GO. For example, batches A and B become A, a
        // newline, GO, a newline, then B.
        var scriptSnapshot = tableSnapshot.Select(script => (
            script.FileName,
            Text: string.Join(Environment.NewLine + "GO" + Environment.NewLine, script.Batches)))
            .ToArray();

        var directory = Path.Combine(WorkbenchLayout.CustomerScriptsPath(workbenchRoot), "Tables");
        var manifestPath = Path.Combine(directory, ManifestFileName);
        // Without a manifest no file counts as owned, so any existing entry with an output name
        // makes the export refuse.
        var managedFiles = File.Exists(manifestPath)
            ? File.ReadAllLines(manifestPath)
            : [];
        // Each manifest line must be a bare .sql name with no separator, colon or invalid
        // character, so Path.Combine can only name a direct child of the directory. A blank or bad
        // line aborts before any change.
        foreach (var fileName in managedFiles)
        {
            if (string.IsNullOrWhiteSpace(fileName)
                || fileName.IndexOfAny(['/', '\\', ':']) >= 0
                || fileName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0
                || !fileName.EndsWith(ScriptExtension, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidOperationException("Invalid file name in the Z_ table export manifest.");
            }
        }

        Directory.CreateDirectory(directory);
        var managedFileSet = new HashSet<string>(managedFiles, StringComparer.OrdinalIgnoreCase);
        // Maps every existing entry name, files and directories alike, case-insensitively to its
        // real path. When two names differ only in case, TryAdd keeps the first one enumerated.
        var existingPaths = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        foreach (var path in Directory.EnumerateFileSystemEntries(directory))
        {
            var fileName = Path.GetFileName(path);
            if (fileName is not null)
            {
                existingPaths.TryAdd(fileName, path);
            }
        }

        // An unlisted hand-authored file/directory with an output name has priority over a stale manifest file.
        foreach (var (fileName, _) in scriptSnapshot)
        {
            // An output name may replace only a regular file the manifest lists. A directory, a
            // non-file entry or an unlisted file with that name makes the export throw before any
            // write.
            if (existingPaths.TryGetValue(fileName, out var existingPath)
                && (Directory.Exists(existingPath) || !File.Exists(existingPath) || !managedFileSet.Contains(fileName)))
            {
                throw new InvalidOperationException($"An unlisted customer entry already exists at '{fileName}'; the Z_ table export will not overwrite it.");
            }
        }

        // A table whose Z_ definition cannot be scripted keeps its previously exported file.
        var failedFileSet = new HashSet<string>(failedTableSnapshot.Select(table => GetFileName(table.Schema, table.TableName)),
            StringComparer.OrdinalIgnoreCase);
        // Example: if the manifest lists dbo.Z_A.sql and Z_A failed this run, dbo.Z_A.sql is
        // retained when it still exists as a file. A listed file that is already gone is dropped.
        var retainedFileNames = managedFiles
            .Distinct(StringComparer.OrdinalIgnoreCase)
            .Where(fileName => failedFileSet.Contains(fileName)
                && existingPaths.TryGetValue(fileName, out var existingPath)
                && File.Exists(existingPath))
            .ToArray();
        // Newly scripted names followed by retained ones form the final manifest and decide which
        // old files survive.
        var currentFileNames = DistinctFileNames(scriptSnapshot.Select(script => script.FileName).Concat(retainedFileNames));
        var currentFileSet = new HashSet<string>(currentFileNames, StringComparer.OrdinalIgnoreCase);
        // This interim manifest lists old and new names and is written before any rename. If a
        // move or delete fails part way, every file that may already be in the directory stays
        // owned, and a later run can overwrite or remove it.
        var newManifestFileNames = DistinctFileNames(
            managedFiles.Concat(scriptSnapshot.Select(script => script.FileName)));

        var staged = new List<(string TemporaryPath, string FinalName)>();
        try
        {
            foreach (var script in scriptSnapshot)
            {
                // Temporary files sit in the target directory, so each later move is a rename
                // within it. Their .tmp extension never matches a name the manifest accepts.
                var temporaryPath = Path.Combine(directory, $".trolley-table-{Guid.NewGuid():N}.tmp");
                staged.Add((temporaryPath, script.FileName));
                File.WriteAllText(temporaryPath, script.Text);
            }

            // Every script is already on disk here, so a staging failure leaves the existing files
            // and manifest unchanged.
            WriteManifestAtomically(manifestPath, newManifestFileNames);
            foreach (var script in staged)
            {
                // Overwriting is allowed because any colliding name was already shown to be a
                // manifest-owned regular file.
                File.Move(script.TemporaryPath, Path.Combine(directory, script.FinalName), overwrite: true);
            }

            // Stale names are owned files no longer produced, such as tables dropped or renamed
            // since the last export. Each is deleted only if it is still a regular file.
            foreach (var staleFileName in managedFiles
                         .Distinct(StringComparer.OrdinalIgnoreCase)
                         .Where(fileName => !currentFileSet.Contains(fileName)))
            {
                if (existingPaths.TryGetValue(staleFileName, out var stalePath) && File.Exists(stalePath))
                {
                    File.Delete(stalePath);
                }
            }

            // The manifest shrinks to the current names only after all moves and deletions have
            // succeeded.
            WriteManifestAtomically(manifestPath, currentFileNames);
        }
        finally
        {
            // After a successful run every temporary file has been moved away, so this only
            // removes leftovers from a failure.
            foreach (var (temporaryPath, _) in staged)
            {
                if (File.Exists(temporaryPath))
                {
                    File.Delete(temporaryPath);
                }
            }
        }
    }

    private static void EnsureUniqueFileNames(IEnumerable<(string Schema, string TableName)> tables)
    {
        var fileNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        foreach (var (schema, tableName) in tables)
        {
            var fileName = GetFileName(schema, tableName);
            if (!fileNames.Add(fileName))
            {
                throw new InvalidOperationException($"Multiple Z_ tables map to '{fileName}'.");
            }
        }
    }

    /// <summary>
    /// Both parts are percent-escaped so characters such as / or : cannot change the path. For
    /// example, schema dbo and table Z_Order Lines give dbo.Z_Order%20Lines.sql.
    /// </summary>
    private static string GetFileName(string schema, string tableName)
        => Uri.EscapeDataString(schema) + "." + Uri.EscapeDataString(tableName) + ScriptExtension;

    /// <summary>Deduplicates file names case-insensitively while preserving first-seen order.</summary>
    private static string[] DistinctFileNames(IEnumerable<string> fileNames)
    {
        var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        // seen.Add returns false for a repeat, so only the first spelling is kept. For example, a,
        // A, b becomes a, b.
        return fileNames.Where(seen.Add).ToArray();
    }

    private static void WriteManifestAtomically(string manifestPath, IEnumerable<string> fileNames)
    {
        // The manifest is replaced by moving a finished temporary file over it, so an interrupted
        // write leaves the previous manifest whole.
        var temporaryPath = Path.Combine(Path.GetDirectoryName(manifestPath)!, $".trolley-tables-index-{Guid.NewGuid():N}.tmp");
        try
        {
            File.WriteAllLines(temporaryPath, fileNames);
            File.Move(temporaryPath, manifestPath, overwrite: true);
        }
        finally
        {
            if (File.Exists(temporaryPath))
            {
                File.Delete(temporaryPath);
            }
        }
    }

    private static string FormatExceptionChain(Exception exception)
    {
        var messages = new List<string>();
        // Each InnerException level adds a segment. An InvalidOperationException A wrapping an
        // IOException B gives "InvalidOperationException: A -> IOException: B".
        for (Exception? current = exception; current is not null; current = current.InnerException)
        {
            messages.Add($"{current.GetType().Name}: {current.Message}");
        }
        return string.Join(" -> ", messages);
    }
}
