/*
 * Writes table creation scripts for several SQL Server versions into a backup ZIP archive and
 * records each outcome in the backup content. The versions are the SqlServerVersion members named
 * Version plus digits whose numeric value is above 4. For each one, SMO scripts every table;
 * success becomes a .sql entry, and failure becomes a text entry plus a SchemaCreationError.
 * Progress is reported after each version. Afterwards each non-system schema is scripted into its
 * own entry and listed in Schemata.
 */
using System;
using System.IO.Compression;
using System.Linq;
using System.Runtime.Versioning;
using System.Text;
using System.Text.RegularExpressions;
using ZENSANIA.SqlServerAndDatabaseHelper.IndependentDatabaseBackupHelper.Model;
using ZENSANIA.SqlServerAndDatabaseHelper.Helper;
using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.FileManagementHelper.Helper;
using Microsoft.SqlServer.Management.Smo;

namespace ZENSANIA.SqlServerAndDatabaseHelper.IndependentDatabaseBackupHelper.Helpers
{
    public static class ScriptHelper
    {
        public static void CreateCreationScripts
            (BackupperContext context, IndependentSqlBackupContent backupContent, ZipArchive archive, Func<int, int> customProgress = null)
        {
            var versionPattern = new Regex(@"^Version\d+$");

            // Keeps only names of the form Version plus digits, then only values above 4, so
            // lower-valued members are never scripted.
            var versions = Enum.GetNames(typeof(SqlServerVersion)).Where(name => versionPattern.IsMatch(name)).Select(name =>
                    (SqlServerVersion) Enum.Parse(typeof(SqlServerVersion), name)).Where(x => (int) x > 4)
                .ToList();

            // Integer division: with 7 versions each step adds 14, so the last report is 98.
            var increasePerEntry = 100 / versions.Count;
            var progress = 0;

            foreach (var version in versions)
            {
                try
                {
                    // A new Scripter is built for each pass so that TargetServerVersion changes.
                    // The options also script clustered and other indexes, defaults, all DRI
                    // objects and headers.
                    var scripter = new Scripter(context.SmoServer)
                    {
                        Options = new ScriptingOptions()
                        {
                            ClusteredIndexes = true,
                            Default = true,
                            DriAll = true,
                            Indexes = true,
                            IncludeHeaders = true,
                            TargetServerVersion = version
                        }
                    };

                    // The tables are copied into an SqlSmoObject array, the type that
                    // Scripter.Script takes.
                    var tables = new SqlSmoObject[context.Database.Tables.Count];
                    for (var i = 0; i < context.Database.Tables.Count; i++)
                    {
                        tables[i] = context.Database.Tables[i];
                    }

                    var date = scripter.Script(tables);

                    var sb = new StringBuilder();

                    foreach (var str in date)
                    {
                        sb.Append(str);
                        sb.Append(Environment.NewLine);
                    }

                    var dataString = sb.ToString();

                    // Continue also skips the progress update and GC.Collect below, so an empty
                    // script neither reports progress nor marks the version importable.
                    if(string.IsNullOrWhiteSpace(dataString))
                        continue;

                    var data = Encoding.UTF8.GetBytes(dataString);
                    // The entry is named after the enum member, such as Version150.sql under
                    // Paths.DbStructure.
                    using var onSceenStream = archive.CreateEntry($@"{context.Paths.DbStructure}\{version}.sql").Open();
                    onSceenStream.Write(data);

                    backupContent.ImportPossibleInVersion.Add((int)version);

                    LogEntryHelpers.Log(context.OnLog, LogEntry.LogType.Info,
                        $"Successfully created script for ServerVersion ({version.ToVersionName()})");
                    
                }
                catch (Exception e)
                {
                    // Only the inner exception's message goes to the log and the
                    // SchemaCreationError. The outer message appears only in the text entry.
                    var exceptionMessage = e.InnerException?.Message;

                    // Failures go under UnsupportedServers with the same enum name, such as
                    // UnsupportedServers\Version80.txt.
                    using (var unsupported = archive.CreateEntry($@"UnsupportedServers\{version}.txt").Open())
                    {
                        if (string.IsNullOrWhiteSpace(exceptionMessage))
                            exceptionMessage = "No further information available.";

                        var data = Encoding.UTF8.GetBytes($"Error while creating script for {version.ToVersionName()}:\n{e.Message}\n\n{exceptionMessage}");
                        unsupported.Write(data);
                    
                        LogEntryHelpers.Log(context.OnLog, LogEntry.LogType.Warning,
                            $"Script could not be created for {version.ToVersionName()}. ({exceptionMessage})");

                        backupContent.SchemaCreationErrors.Add(new SchemaCreationError((int)version, exceptionMessage));
                    }
                }

                // The value is capped at 100 and passed through customProgress, when given, before
                // OnProgress is raised.
                progress += increasePerEntry;
                var progressScaled = progress < 100 ? progress : 100;

                context.OnProgress?.Invoke(customProgress != null ? customProgress(progressScaled) : progressScaled);

                GC.Collect();
            }

            // Schemas are scripted once, independent of the version loop. System schemas and empty
            // scripts produce no entry.
            foreach (Schema schema in context.Database.Schemas)
            {
                if(schema.IsSystemObject)
                    continue;

                var schemaStringCollection = schema.Script();

                var sb = new StringBuilder();

                foreach (var str in schemaStringCollection)
                {
                    sb.Append(str);
                    sb.Append(Environment.NewLine);
                }

                var dataString = sb.ToString();

                if(string.IsNullOrWhiteSpace(dataString))
                    continue;

                // The entry name uses ToValidFileName on the schema name. ExportSchema stores the
                // raw name together with this path.
                var pathInZip = $@"{context.Paths.CustomSchemas}\{schema.Name?.ToValidFileName()}.sql";
                using var onSceenStream = archive.CreateEntry(pathInZip).Open();
                var data = Encoding.UTF8.GetBytes(dataString);
                
                onSceenStream.Write(data);

                LogEntryHelpers.Log(context.OnLog, LogEntry.LogType.Info, $"Successfully created script for Schema ({schema.Name})");
                backupContent.Schemata.Add(new ExportSchema(schema.Name, pathInZip));

                GC.Collect();
            }
        }
    }
}
