/*
 * Adds database-based usage entries. For each mapped table that has all four audit columns, it
 * reads the distinct user/day pairs on which rows were created or changed within the configured
 * period. Each new pair is recorded as a DatabaseAnalysis usage of that table.
 * GetUsingsFromDataBase loops over the EF model and uses reflection to call the generic
 * ReadActivity for each entity type. Results go into the shared _databaseUsage and _lbUserUsings
 * collections, and any exception becomes a failed OperationResult.
 */
using System.Reflection;
using LBAnalyzer.Data;
using Microsoft.EntityFrameworkCore;
using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.DataTransfer.DTO.UsingAnalyser;
using ZENSANIA.DataTransfer.Enums;

namespace LBAnalyzer.Helper
{
    public partial class AnalyzeHelper
    {
        private static readonly string[] AuditColumns = { "REC_USER", "REC_DATE", "CHG_USER", "CHG_DATE" };

        /// <summary>
        /// Sammelt je Benutzer und Tabelle die Tage im Zeitraum, an denen er Datensätze angelegt (REC_USER/REC_DATE)
        /// oder geändert (CHG_USER/CHG_DATE) hat, und fügt sie seinen Nutzungen hinzu
        /// </summary>
        /// <returns>Operation-Ergebnis mit Erfolgsstatus und möglichen Fehlermeldungen</returns>
        private OperationResult GetUsingsFromDataBase()
        {
            ProgramVariables.Logger.Info("Analyzing database activity");
            try
            {
                // ReadActivity is generic because Set<T> needs a type argument. The entity's CLR
                // type is only known at run time, so it is bound through MakeGenericMethod and
                // invoked with a null target as a static method.
                MethodInfo readActivity = typeof(AnalyzeHelper).GetMethod(nameof(ReadActivity), BindingFlags.NonPublic | BindingFlags.Static);
                foreach (var entityType in _entity.Model.GetEntityTypes())
                {
                    // Views have no table name; they show rows of the tables that are read anyway.
                    string tableName = entityType.GetTableName();
                    // Entities lacking any of the four audit columns are also skipped, since
                    // ReadActivity reads both column pairs.
                    if (tableName == null || AuditColumns.Any(x => entityType.FindProperty(x) == null))
                    {
                        continue;
                    }

                    MethodInfo read = readActivity.MakeGenericMethod(entityType.ClrType);
                    var activity = ((List<(Guid User, DateTime Day)>)read.Invoke(null, new object[] { "REC_USER", "REC_DATE" }))
                        .Concat((List<(Guid User, DateTime Day)>)read.Invoke(null, new object[] { "CHG_USER", "CHG_DATE" }));
                    foreach (var (user, day) in activity)
                    {
                        var usage = new DatabaseUsing(day, tableName);
                        // Only users that are already keys of _databaseUsage are counted; activity
                        // by other user IDs is dropped. A day/table entry already present is not
                        // added again, so a user who both created and changed rows on one day
                        // yields a single usage.
                        if (!_databaseUsage.TryGetValue(user, out var usages) || usages.Contains(usage))
                        {
                            continue;
                        }

                        usages.Add(usage);
                        _lbUserUsings[user].LbUsings.Add(new SingleLbUsing()
                        {
                            AnalysisType = LbUsageAnlysisType.DatabaseAnalysis,
                            IntegrityCheckResult = LoginTableIntegrityCheckResult.NotChecked,
                            TableName = tableName,
                            UsingDate = day
                        });
                    }
                }

                return new OperationResult();
            }
            catch (Exception e)
            {
                return new OperationResult(e, false, null);
            }
        }

        /// <summary>
        /// Liest die unterschiedlichen Paare aus Benutzer und Tag einer Tabelle im Zeitraum
        /// </summary>
        private static List<(Guid User, DateTime Day)> ReadActivity<T>(string userColumn, string dateColumn) where T : class
        {
            DateTime start = ProgramVariables.StartDate;
            DateTime end = ProgramVariables.EndDate;
            // Filtering, truncation to the date and Distinct run in the database, so each user/day
            // pair comes back once per column pair. Both period bounds are inclusive. The tuple
            // conversion follows AsEnumerable because C# expression trees cannot contain tuple
            // literals.
            return _entity.Set<T>()
                .Where(x => EF.Property<Guid?>(x, userColumn) != null
                            && EF.Property<DateTime?>(x, dateColumn) >= start
                            && EF.Property<DateTime?>(x, dateColumn) <= end)
                .Select(x => new { User = EF.Property<Guid?>(x, userColumn).Value, EF.Property<DateTime?>(x, dateColumn).Value.Date })
                .Distinct()
                .AsEnumerable()
                .Select(x => (x.User, x.Date))
                .ToList();
        }
    }
}
