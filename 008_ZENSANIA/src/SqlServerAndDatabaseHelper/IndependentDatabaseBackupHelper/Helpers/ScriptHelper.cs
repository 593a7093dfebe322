/*
 * Writes the database's structure scripts into an open zip stream and records what was written in
 * the backup content. For every SqlServerVersion value it scripts all tables with options
 * targeting that version, stores the script under the structure path and lists the version as
 * importable. A version that fails instead gets a text file under UnsupportedServers and a
 * SchemaCreationError. Progress is reported after each version through context.OnProgress,
 * optionally mapped by customProgress. Afterwards each non-system schema is scripted to its own
 * file and added to Schemata.
 */
using System;
using System.Linq;
using System.Text;
using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.FileManagementHelper.Helper;
using Ionic.Zip;
using Microsoft.SqlServer.Management.Smo;
using SqlServerAndDatabaseHelper.Helper;
using SqlServerAndDatabaseHelper.IndependentDatabaseBackupHelper.Model;

namespace SqlServerAndDatabaseHelper.IndependentDatabaseBackupHelper.Helpers
{
    public static class ScriptHelper
    {
        public static void CreateCreationScripts(BackupperContext context, IndependentSqlBackupContent backupContent, ZipOutputStream zipFileStream, Func<int, int>? customProgress = null)
        {
            var allVersions = Enum.GetValues(typeof(SqlServerVersion));
            // Uses integer division: with 12 enum values each step is 8, so progress ends at 96
            // rather than 100 unless the count divides 100 evenly.
            var stepPercentage = 100 / allVersions.Length;
            var addedPercentage = 0;
            foreach (SqlServerVersion version in allVersions)
            {
                try
                {
                    // Each version gets its own Scripter whose TargetServerVersion makes SMO emit
                    // script for that server version, with clustered indexes, defaults, all
                    // constraints and indexes included.
                    var scripter = new Scripter(context.SmoServer)
                    {
                        Options = new ScriptingOptions
                        {
                            ClusteredIndexes = true,
                            Default = true,
                            DriAll = true,
                            Indexes = true,
                            IncludeHeaders = true,
                            TargetServerVersion = version
                        }
                    };

                    // Tables are copied into a SqlSmoObject array because Script takes an array of
                    // objects and scripts them in one call.
                    var tables = new SqlSmoObject[context.Database.Tables.Count];
                    for (var i = 0; i < context.Database.Tables.Count; i++)
                    {
                        tables[i] = context.Database.Tables[i];
                    }

                    var eScripts = scripter.Script(tables);
                    var script = new StringBuilder();
                    foreach (string s in eScripts)
                    {
                        script.Append(s);
                        script.Append(Environment.NewLine);
                    }

                    var result = script.ToString();
                    // An empty script leaves no entry and does not mark the version importable.
                    // Because it continues, it also skips this version's progress step below.
                    if (string.IsNullOrWhiteSpace(result))
                    {
                        continue;
                    }
                    var sqlScriptBytes = Encoding.UTF8.GetBytes(result);
                    zipFileStream.PutNextEntry($"{context.Paths.DbStructure}\\{version}.sql");
                    zipFileStream.Write(sqlScriptBytes, 0, sqlScriptBytes.Length);
                    // Stores the numeric enum value, the same number that SchemaCreationError
                    // records for failures.
                    backupContent.ImportPossibleInVersion.Add((int)version);
                    context.OnLog?.Invoke(LogEntry.LogType.Information, $"Successfully created script for ServerVersion ({version.ToVersionName()})");
                }
                catch (Exception e)
                {
                    // Only the inner message goes into the log and the error record, while the zip
                    // text file keeps both messages, separated by a blank line.
                    var exceptionMessage = e.InnerException?.Message;
                    zipFileStream.WriteStringToStream($"UnsupportedServers\\{version}.txt", $"{e.Message}\n\n{exceptionMessage}");
                    context.OnLog?.Invoke(LogEntry.LogType.Exception, $"Script could not be created for {version.ToVersionName()}. ({exceptionMessage})");
                    backupContent.SchemaCreationErrors.Add(new SchemaCreationError((int)version, exceptionMessage));
                }

                addedPercentage += stepPercentage;
                // Caps the value at 100 in case the summed steps ever exceed it.
                var progressPercentage = addedPercentage < 100 ? addedPercentage : 100;
                // When customProgress is given, its return value is what gets reported, not the
                // raw 0 to 100 percentage.
                context.OnProgress?.Invoke(customProgress != null ? customProgress(progressPercentage) : progressPercentage);
                // Forces a collection after each version, once that version's script strings are
                // no longer referenced.
                GC.Collect();
            }

            // Schemas are scripted once, without the version-specific options. Unlike the loop
            // above there is no try/catch here, so a scripting failure ends the method with an
            // exception.
            foreach (Schema schema in context.Database.Schemas)
            {
                if (schema.IsSystemObject)
                {
                    continue;
                }
                var eScripts = schema.Script();
                var script = new StringBuilder();
                foreach (string s in eScripts)
                {
                    script.Append(s);
                    script.Append(Environment.NewLine);
                }

                var result = script.ToString();
                if (string.IsNullOrWhiteSpace(result))
                {
                    continue;
                }
                var schemaScriptBytes = Encoding.UTF8.GetBytes(result);
                // The schema name goes through ToValidFileName with '_' before it becomes part of
                // the entry path. A null name leaves nothing before .sql.
                var scriptPathInZip = $"{context.Paths.CustomSchemas}\\{schema.Name?.ToValidFileName('_', true)}.sql";
                zipFileStream.PutNextEntry(scriptPathInZip);
                zipFileStream.Write(schemaScriptBytes, 0, schemaScriptBytes.Length);
                context.OnLog?.Invoke(LogEntry.LogType.Information, $"Successfully created script for Schema ({schema.Name})");
                // Pairs the unchanged schema name with the exact entry path used in the zip.
                backupContent.Schemata.Add(new ExportSchema(schema.Name, scriptPathInZip));
                GC.Collect();
            }
        }
    }
}
