/*
 * Shrinks a task's database data files, log files or both through SMO, logging sizes before and
 * after each step. ShrinkDatabase stores the task in a field, builds a connection from its server
 * settings and times ExecuteShrink, which reads the task from that field, so the field must be set
 * first. When log files are included and the database is not in the Simple recovery model, the
 * model is switched to Simple for the run and restored in a finally block. An outer finally closes
 * the connection on every path. Errors are logged, mark the active task Failed and are returned as
 * a result.
 */
using ZENSANIA.DatabaseManager.Contracts.Model.Tasks;
using ZENSANIA.DatabaseManager.SqlWorker.Helper;
using ZENSANIA.DataTransfer.DTO.Common;
using Microsoft.Data.SqlClient;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;
using System;
using System.Diagnostics;
using System.Linq;
using ZENSANIA.DatabaseManager.Contracts.Model;

namespace ZENSANIA.DatabaseManager.SqlWorker.Operations
{
    public class ShrinkDatabaseOperation
    {
        private readonly ITaskRuntime SqlWorker;

        /// <summary>
        /// Shared between ShrinkDatabase and ExecuteShrink; each call overwrites it, so one
        /// instance serves one task at a time.
        /// </summary>
        private ShrinkDatabaseTask _currentTask;

        public ShrinkDatabaseOperation(ITaskRuntime sqlWorker)
        {
            SqlWorker = sqlWorker;
        }

        public OperationResult ShrinkDatabase(ShrinkDatabaseTask shrinkDatabaseTask)
        {
            try
            {
                _currentTask = shrinkDatabaseTask;
                var sqlHelper = new SqlHelper();
                var sqlConn = sqlHelper.BuildSqlConnection(shrinkDatabaseTask.ServerSetting);
                var timer = Stopwatch.StartNew();
                ExecuteShrink(sqlConn);
                timer.Stop();
                SqlWorker.WriteLogLine($"Job finished in {timer.Elapsed:g}");

                return new OperationResult();
            }
            catch (Exception ex)
            {
                SqlWorker.WriteLogLine(ex.GetAllExceptionmessages());
                SqlWorker.ActiveTask.TaskState = TaskState.Failed;
                return new OperationResult(ex, false);
            }
        }

        private void ExecuteShrink(SqlConnection sqlConnection)
        {
            try
            {
                SqlWorker.SetNewStatus("Preparing shrink operation");

                // With neither flag set, nothing is changed on the server. The outer finally still
                // closes the connection, and ShrinkDatabase still logs the time and returns a
                // result built with no arguments.
                if (!_currentTask.ShrinkDataFiles && !_currentTask.ShrinkLogFiles)
                {
                    SqlWorker.WriteLogLine("No shrink targets selected; skipping operation.");
                    return;
                }

                var sqlServer = new Server(new ServerConnection(sqlConnection));
                // Single throws when no database has exactly this name; the exception ends up in
                // the catch of ShrinkDatabase.
                var sqlDb = sqlServer.Databases.OfType<Database>().Single(d => d.Name == _currentTask.DatabaseName);

                // Math.Clamp keeps the percent within 1..99: 0 becomes 1, 150 becomes 99, and 20
                // stays 20. The clamped value is written back to the task so the task matches what
                // is used.
                var targetFreeSpace = Math.Clamp(_currentTask.TargetFreeSpacePercent, 1, 99);
                if (targetFreeSpace != _currentTask.TargetFreeSpacePercent)
                {
                    SqlWorker.WriteLogLine($"Adjusted target free space percent to {targetFreeSpace}.");
                    _currentTask.TargetFreeSpacePercent = targetFreeSpace;
                }

                var recoveryModeChanged = false;
                var originalRecoveryModel = sqlDb.RecoveryModel;
                // A log file can only give back space once its inactive part is truncated. Simple
                // recovery truncates at checkpoints, while Full or BulkLogged would first need a
                // log backup.
                if (_currentTask.ShrinkLogFiles && originalRecoveryModel != RecoveryModel.Simple)
                {
                    SqlWorker.WriteLogLine($"Switching recovery model from {originalRecoveryModel} to Simple to shrink log files.");
                    sqlDb.RecoveryModel = RecoveryModel.Simple;
                    sqlDb.Alter();
                    recoveryModeChanged = true;
                }

                try
                {
                if (_currentTask.ShrinkDataFiles)
                {
                    SqlWorker.SetNewStatus($"Shrinking data files ({_currentTask.ShrinkMode})");

                    // EmptyFile moves a file's data to the other files of its filegroup. Groups
                    // with a single file are skipped, as is the primary file, which can't be
                    // emptied; every other file in a qualifying group is emptied.
                    if (_currentTask.ShrinkMode == ShrinkDatabaseMode.EmptyFile)
                    {
                        var emptiedAnyFile = false;
                        foreach (FileGroup fileGroup in sqlDb.FileGroups)
                        {
                            if (fileGroup.Files.Count <= 1)
                            {
                                SqlWorker.WriteLogLine($"Skipping filegroup '{fileGroup.Name}' because EmptyFile requires at least two data files in the group.");
                                continue;
                            }

                            foreach (DataFile dataFile in fileGroup.Files)
                            {
                                if (dataFile.IsPrimaryFile)
                                {
                                    SqlWorker.WriteLogLine($"Skipping primary data file {dataFile.FileName} because it cannot be emptied.");
                                    continue;
                                }

                                // SMO reports DataFile.Size in kilobytes, so multiplying by 1024
                                // gives bytes. The Refresh after the shrink reloads Size; without
                                // it, the cached pre-shrink value would be logged again.
                                var sizeBefore = dataFile.Size * 1024;
                                dataFile.Shrink(targetFreeSpace, ShrinkMethod.EmptyFile);
                                dataFile.Refresh();
                                var sizeAfter = dataFile.Size * 1024;
                                SqlWorker.WriteLogLine($"Data file {dataFile.FileName} changed from {sizeBefore.ToReadableFilesize()} to {sizeAfter.ToReadableFilesize()} using EmptyFile.");
                                emptiedAnyFile = true;
                            }
                        }

                        if (!emptiedAnyFile)
                        {
                            SqlWorker.WriteLogLine("No data files qualified for EmptyFile shrinking. Ensure the database contains secondary data files before using this mode.");
                        }

                        // Reloads the database object so the later steps see its new state.
                        sqlDb.Refresh();
                    }
                    else
                    {
                        var sqlMethod = MapDataMethod(_currentTask.ShrinkMode);
                        SqlWorker.WriteLogLine($"Invoking database shrink with method {sqlMethod} and leaving {targetFreeSpace}% free space.");
                        // Database.Size is in megabytes, hence two factors of 1024 to reach bytes.
                        // The shrink asks the server to leave targetFreeSpace percent free.
                        var sizeBefore = sqlDb.Size * 1024 * 1024;
                        sqlDb.Shrink(targetFreeSpace, sqlMethod);
                        sqlDb.Refresh();
                        var sizeAfter = sqlDb.Size * 1024 * 1024;
                        SqlWorker.WriteLogLine($"Database size changed from {sizeBefore.ToReadableFilesize()} to {sizeAfter.ToReadableFilesize()} using {sqlMethod}.");

                        foreach (FileGroup fileGroup in sqlDb.FileGroups)
                        {
                            foreach (DataFile dataFile in fileGroup.Files)
                            {
                                // Each file is refreshed before its size is read, so the log shows
                                // post-shrink values.
                                dataFile.Refresh();
                                SqlWorker.WriteLogLine($"Data file {dataFile.FileName} now {(dataFile.Size * 1024).ToReadableFilesize()}.");
                            }
                        }
                    }
                }

                if (_currentTask.ShrinkLogFiles)
                {
                    SqlWorker.SetNewStatus($"Shrinking log files ({_currentTask.ShrinkMode})");

                    var effectiveMethod = MapLogMethod(_currentTask.ShrinkMode, out var logNote);
                    if (!string.IsNullOrWhiteSpace(logNote))
                    {
                        SqlWorker.WriteLogLine(logNote);
                    }

                    foreach (LogFile logFile in sqlDb.LogFiles)
                    {
                        var sizeBefore = logFile.Size * 1024;
                        // The target size in MB leaves targetFreeSpace percent of the file free.
                        // UsedSpace is in kilobytes, so 51200 KB is 50 MB; with 20 percent that
                        // gives 50 / 0.8 = 62.5, rounded up to 63. With no used space the target
                        // is 0.
                        var targetSizeMb = (int)Math.Ceiling(logFile.UsedSpace / 1024 / (1 - targetFreeSpace / 100.0));
                        logFile.Shrink(targetSizeMb, effectiveMethod);
                        logFile.Refresh();
                        var sizeAfter = logFile.Size * 1024;
                        SqlWorker.WriteLogLine($"Log file {logFile.FileName} changed from {sizeBefore.ToReadableFilesize()} to {sizeAfter.ToReadableFilesize()} using {effectiveMethod}.");
                    }
                }

                }
                finally
                {
                    // The recovery model is restored even if an earlier shrink step throws.
                    if (recoveryModeChanged)
                    {
                        SqlWorker.WriteLogLine($"Restoring recovery model to {originalRecoveryModel}.");
                        sqlDb.RecoveryModel = originalRecoveryModel;
                        sqlDb.Alter();
                    }
                }
            }
            finally
            {
                // Closes the SqlConnection passed in, also after the early return and after any
                // exception; the ServerConnection wraps this same connection object.
                sqlConnection.Close();
            }
        }

        /// <summary>
        /// Maps the task mode to SMO's data-file method, with any unlisted value going to Default.
        /// ExecuteShrink handles EmptyFile in its own branch, so only the other modes reach this
        /// method from there.
        /// </summary>
        private static ShrinkMethod MapDataMethod(ShrinkDatabaseMode mode)
        {
            return mode switch
            {
                ShrinkDatabaseMode.TruncateOnly => ShrinkMethod.TruncateOnly,
                ShrinkDatabaseMode.NoTruncate => ShrinkMethod.NoTruncate,
                ShrinkDatabaseMode.EmptyFile => ShrinkMethod.EmptyFile,
                _ => ShrinkMethod.Default
            };
        }

        /// <summary>
        /// NoTruncate and EmptyFile become TruncateOnly with a note for the log. Default and
        /// TruncateOnly map to themselves, and any other value becomes TruncateOnly with a null
        /// note, which ExecuteShrink does not log.
        /// </summary>
        private static ShrinkMethod MapLogMethod(ShrinkDatabaseMode mode, out string logNote)
        {
            logNote = mode switch
            {
                ShrinkDatabaseMode.NoTruncate => "NoTruncate is not supported for log files. Falling back to TruncateOnly.",
                ShrinkDatabaseMode.EmptyFile => "EmptyFile is not supported for log files. Falling back to TruncateOnly.",
                _ => null
            };

            return mode switch
            {
                ShrinkDatabaseMode.Default => ShrinkMethod.Default,
                ShrinkDatabaseMode.TruncateOnly => ShrinkMethod.TruncateOnly,
                ShrinkDatabaseMode.NoTruncate => ShrinkMethod.TruncateOnly,
                ShrinkDatabaseMode.EmptyFile => ShrinkMethod.TruncateOnly,
                _ => ShrinkMethod.TruncateOnly
            };
        }
    }
}
