/*
 * Moves the data and log files of each listed SQL Server database into its own folder under a
 * destination path. For each database, SqlHelper detaches it, Copier moves its files with the
 * source removed, and SMO attaches it again from the new folder. All databases share one server
 * connection. A failure on one database is logged and counted, but the loop goes on, and the
 * public method returns one combined result.
 */
using System.Diagnostics;
using ZENSANIA.DatabaseManager.Contracts.Model.Tasks;
using ZENSANIA.DatabaseManager.SqlWorker.Helper;
using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.FileManagementHelper;
using ZENSANIA.FileManagementHelper.Model;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;
using System.IO;

namespace ZENSANIA.DatabaseManager.SqlWorker.Operations;

public class MoveDatabaseFilesOperation
{
    private readonly ITaskRuntime SqlWorker;

    public MoveDatabaseFilesOperation(ITaskRuntime sqlWorker)
    {
        SqlWorker = sqlWorker;
    }

    public OperationResult MoveDatabaseFiles(MoveDatabaseFilesTask task)
    {
        try
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();

            var successful = MoveFiles(task);

            stopwatch.Stop();
            SqlWorker.WriteLogLine($"Job finished in {stopwatch.Elapsed:g}");

            // A database that was not found does not make this false; only failed copies and
            // exceptions inside the loop do.
            return successful
                ? new OperationResult()
                : new OperationResult(false, "Files of at least one database could not be moved");
        }

        catch (Exception ex)
        {
            // Exceptions that reach here come from outside the per-database loop, such as building
            // the connection or the SMO server.
            SqlWorker.WriteLogLine(ex.GetAllExceptionmessages());
            return new OperationResult(ex);
        }
    }

    /// <summary>
    /// Returns false if any database failed; each failure is logged and the next database is
    /// still processed.
    /// </summary>
    private bool MoveFiles(MoveDatabaseFilesTask task)
    {
        var sqlHelper = new SqlHelper();
        var sqlConnection = sqlHelper.BuildSqlConnection(task.ServerSetting);
        var serverConnection = new ServerConnection(sqlConnection);
        var server = new Server(serverConnection);

        var overallSuccessful = true;

        foreach (var sqlDatabase in task.Databases)
        {
            try
            {
                // A missing name is only logged and skipped; overallSuccessful stays unchanged.
                if (!server.Databases.Contains(sqlDatabase.Name))
                {
                    SqlWorker.WriteLogLine($"Database {sqlDatabase.Name} could not be found! Continuing...");
                    continue;
                }

                SqlWorker.SetNewStatus($"Moving files for database {sqlDatabase.Name}");

                SqlWorker.WriteLogLine("Detaching database");
                // Detaching comes first because SQL Server keeps the files of an attached database
                // open. The returned object holds the paths and file names that both the copy and
                // the later attach need.
                var detachedDatabase = sqlHelper.DetacheDatabase(server, sqlDatabase);

                var filesToCopy = new List<FileToCopy>();
                detachedDatabase.Files.ForEach(x => { filesToCopy.Add(new FileToCopy(x.Path)); });
                if (detachedDatabase.LogFile != null)
                {
                    filesToCopy.Add(new FileToCopy(detachedDatabase.LogFile.Path));
                }

                // Files go to DestinationPath\Name, e.g. D:\Data with database Sales gives
                // D:\Data\Sales. RemoveSource deletes the originals, which turns the copy into a
                // move.
                var copyResult = Copier.CopyMoveFiles(filesToCopy, Path.Combine(task.DestinationPath, sqlDatabase.Name),
                    new CopyFilesSettings
                    {
                        RemoveSource = true,
                        OnPercentCompleted = x => { SqlWorker.WriteLogLine($"Copying database files: {x.Message}"); }
                    });
                // A failed copy marks the overall result as failed, but the attach step below
                // still runs.
                if (!copyResult.Successful)
                {
                    SqlWorker.WriteLogLine($"Error moving files of database {sqlDatabase.Name}: {copyResult.ShortMessage}");
                    overallSuccessful = false;
                }

                SqlWorker.WriteLogLine("Attaching Database");
                var databaseFilenames = new System.Collections.Specialized.StringCollection();
                detachedDatabase.Files.ForEach(x =>
                {
                    // Attach paths are rebuilt from each file's name inside the new folder, so
                    // they must match where Copier placed the files.
                    databaseFilenames.Add(Path.Combine(task.DestinationPath, sqlDatabase.Name, x.Filename));
                });
                if (detachedDatabase.LogFile != null)
                {
                    databaseFilenames.Add(Path.Combine(task.DestinationPath, sqlDatabase.Name, detachedDatabase.LogFile.Filename));
                }

                server.AttachDatabase(detachedDatabase.Name, databaseFilenames);

                SqlWorker.WriteLogLine($"Successfuly moved database files from database {sqlDatabase.Name} to new location {Path.Combine(task.DestinationPath, sqlDatabase.Name)}");
            }
            catch (Exception ex)
            {
                // Catching per database lets the loop go on to the next one; only the top-level
                // message is logged here.
                SqlWorker.WriteLogLine($"Error moving Database {sqlDatabase.Name}:\n{ex.Message}");
                overallSuccessful = false;
            }
        }

        return overallSuccessful;
    }
}
