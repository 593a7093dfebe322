/*
 * Benchmarks SQL Server round trips against a temporary table that belongs to one session. It
 * creates the table, inserts 5,000 rows of 1,000 characters and runs 5,000 lookups by random ID.
 * It then replaces those rows with 100 rows of 1,000,000 characters and runs 100 lookups.
 * ExecuteTest opens one connection and passes it to every step, because a table named with # is
 * visible only to the session that created it. Each step gets an OperationResult from
 * ExecuteSqlQuery instead of an exception. The first failure goes to CleanupAndReturn, and each
 * successful step adds one timed child TestResult to the parent.
 */
using System.Data;
using System.Diagnostics;
using ZENSANIA.DataTransfer.DTO.Benchmark;
using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.SystemInfoAndBenchmark.Extensions;
using ZENSANIA.SystemInfoAndBenchmark.Interface;
using ZENSANIA.SystemInfoAndBenchmark.Model;
using Microsoft.Data.SqlClient;
namespace ZENSANIA.SystemInfoAndBenchmark.Tests;

public class SqlTest : IBenchmarkTest
{

    #region Properties
    /// <summary>
    /// The # prefix makes this a local temporary table in tempdb, which is why the existence checks
    /// look it up as tempdb..name.
    /// </summary>
    private string _tempTableName { get { return "#ZENSANIABenchmarkTempTable"; } }
    private int _smallDataSizeByte { get { return 1000; } }
    /// <summary>
    /// This value is also the ID range: inserts use IDs 0..4999 and reads draw from the same range,
    /// so every lookup targets an inserted row.
    /// </summary>
    private int _smallDataCount { get { return 5000; } }
    private int _largeDataSizeByte { get { return 1000000; } }
    /// <summary>
    /// Large inserts use IDs 0..99 and LargeDataRead draws from the same range.
    /// </summary>
    private int _largeDataCount { get { return 100; } }
    public string ShortName { get { return "SQL"; } }
    public string Description { get { return "Checks the performance of the SQL Server"; } }
    public int ExecutionOrder { get { return 8; } }
    public Guid ID { get { return Guid.Parse("572B8DA8-AB20-4D9C-AC94-6460BF9D1FA9"); } }
    public string Name { get { return "SQL Performance Test"; } }
    public List<TestDescription> SubTests
    {
        get
        {
            return new List<TestDescription>()
            {
                new("SmallDataInsert",(int)SqlSubTests.Insert_Small, Guid.Parse("4B9A6444-98E7-48C8-8F51-F56B848A014E")),
                new("SmallDataRead",(int)SqlSubTests.Read_Small, Guid.Parse("989C54D5-05CC-4DFD-87A1-FB9C8F978014")),
                new("LargeDataInsert",(int)SqlSubTests.Insert_Large, Guid.Parse("B709A83B-8312-428D-96E7-5958D950CCB4")),
                new("LargeDataRead",(int)SqlSubTests.Read_Large, Guid.Parse("322F7D18-A57D-4A9A-B44C-A9FF6390F952"))
            };
        }
    }
    #endregion Properties

    #region ExecuteTests
    /// <summary>
    /// Unlike OnLog, testSettings itself is dereferenced here without a null check. Opening the
    /// connection is not wrapped by ExecuteSqlQuery, so a connection failure throws to the caller.
    /// </summary>
    public TestResult ExecuteTest(TestSettings testSettings)
    {
        var stopwatch = Stopwatch.StartNew();
        var sqlTestResult = new TestResult();

        var onLog = testSettings.OnLog;

        if (testSettings.SqlConnection is null)
        {
            onLog?.Invoke(new LogEntry(LogEntry.LogType.Info, $"Skipping SQL Tests, no connection was configured"));
            return new TestResult() { OperationName = $"Skipping SQL Tests, no connection was configured" };
        }

        onLog?.Invoke(new LogEntry(LogEntry.LogType.Info, $"Starting SQL Tests with Server {(testSettings.SqlConnection?.SqlServer?.ServerName ?? testSettings.SqlConnection?.SqlServer?.Server)} " +
                 $"on DB {testSettings.SqlConnection?.Database?.DatabaseName} "));

        var sqlConnection = new SqlConnection(testSettings.SqlConnection?.GetConnectionString());
        sqlConnection.Open();

        stopwatch.Start();

        // Each step returns a failed OperationResult instead of throwing; on any failure the table
        // is dropped, the connection is closed, and a failed result is returned.
        var operationResult = CreateTempTable(testSettings, sqlConnection, onLog);
        if (!operationResult.Successful) { return CleanupAndReturn(operationResult, sqlConnection, onLog); }

        //SmallDataInserts
        operationResult = SmallDataInsert(sqlTestResult, testSettings, sqlConnection, onLog);
        if (!operationResult.Successful) { return CleanupAndReturn(operationResult, sqlConnection, onLog); }

        //SmallDataRead
        operationResult = SmallDataRead(sqlTestResult, testSettings, sqlConnection, onLog);
        if (!operationResult.Successful) { return CleanupAndReturn(operationResult, sqlConnection, onLog); }

        //LargeDataInsert
        operationResult = LargeDataInsert(sqlTestResult, testSettings, sqlConnection, onLog);
        if (!operationResult.Successful) { return CleanupAndReturn(operationResult, sqlConnection, onLog); }

        //LargeDataRead
        operationResult = LargeDataRead(sqlTestResult, testSettings, sqlConnection, onLog);
        if (!operationResult.Successful) { return CleanupAndReturn(operationResult, sqlConnection, onLog); }

        // On the success path this only deletes the rows; the table is not dropped before the
        // connection is closed.
        ExecuteSqlQuery(sqlConnection, "DELETE FROM " + _tempTableName);

        stopwatch.Stop();

        sqlTestResult.OperationName = Name;
        sqlTestResult.Duration = stopwatch.Elapsed;

        sqlConnection.Close();

        GC.Collect();
        return sqlTestResult;
    }
    private OperationResult SmallDataInsert(TestResult testResult, TestSettings testSettings, SqlConnection sqlConnection, Action<LogEntry> log)
    {
        var testDescription = this.SubTests.First(x => x.Enum == (int)SqlSubTests.Insert_Small);

        if (log is not null) { log.Invoke(new LogEntry(LogEntry.LogType.Info, $"Starting to Insert Small Data")); }

        var rand = new Random();
        // Removes rows left by any earlier run on this session so IDs stay unique. The result of
        // the delete is not checked.
        ExecuteSqlQuery(sqlConnection, "DELETE FROM " + _tempTableName);

        // Builds 1,000 random strings of 1,000 characters before the stopwatch starts, so
        // generating them is not timed.
        var testStrings = GenerateTestStrings(_smallDataSizeByte);

        var stopwatch = Stopwatch.StartNew();
        for (int i = 0; i < _smallDataCount; i++)
        {
            var query = $"INSERT INTO {_tempTableName} (ID, Data) VALUES (@ID, @Data);";
            // Each row is a separate parameterized INSERT, so the timing covers 5,000 round trips.
            // Data is a random pick from the pregenerated strings.
            var result = ExecuteSqlQuery(sqlConnection, query, "Inserting Small Data",
                                         new SqlParameter("@ID", i), new SqlParameter("@Data", testStrings[rand.Next(testStrings.Count)]));
            // On failure no child result is added. ExecuteTest sees the failed result and calls
            // CleanupAndReturn.
            if (!result.Successful) { return result; }
        }
        stopwatch.Stop();
        testResult.TestResults.Add(new TestResult
        {
            ID = testDescription.ID,
            SubTestDescription = testDescription,
            OperationName = $"Inserting small data ({_smallDataCount} x {_smallDataSizeByte:N0} Byte)",
            GroupName = Name,
            Duration = stopwatch.Elapsed
        });
        return new OperationResult();
    }
    private OperationResult SmallDataRead(TestResult testResult, TestSettings testSettings, SqlConnection sqlConnection, Action<LogEntry> log)
    {
        var testDescription = this.SubTests.First(x => x.Enum == (int)SqlSubTests.Read_Small);

        if (log is not null) { log.Invoke(new LogEntry(LogEntry.LogType.Info, $"Starting to Read Small Data")); }

        var rand = new Random();

        var stopwatch = Stopwatch.StartNew();
        for (int i = 0; i < _smallDataCount; i++)
        {
            var query = $"SELECT * FROM {_tempTableName} where ID = @ID";
            // rand.Next(5000) yields 0..4999, matching the inserted IDs. ExecuteSqlQuery appends
            // the first column of the row, the ID, to its message.
            var result = ExecuteSqlQuery(sqlConnection, query, "Reading Small Data", new SqlParameter("@ID", rand.Next(_smallDataCount)));
            if (!result.Successful) { return result; }
        }

        stopwatch.Stop();

        testResult.TestResults.Add(new TestResult
        {
            ID = testDescription.ID,
            SubTestDescription = testDescription,
            OperationName = $"Reading small data ({_smallDataCount} x {_smallDataSizeByte:N0} Byte)",
            GroupName = Name,
            Duration = stopwatch.Elapsed
        });
        return new OperationResult();
    }

    private OperationResult LargeDataInsert(TestResult testResult, TestSettings testSettings, SqlConnection sqlConnection, Action<LogEntry> log)
    {
        var testDescription = this.SubTests.First(x => x.Enum == (int)SqlSubTests.Insert_Large);

        if (log is not null) { log.Invoke(new LogEntry(LogEntry.LogType.Info, $"Starting to Insert Large Data")); }

        var rand = new Random();
        // Removes the 5,000 small rows so that only IDs 0..99 exist when LargeDataRead runs, which
        // is why it must follow this step.
        ExecuteSqlQuery(sqlConnection, "DELETE FROM " + _tempTableName);
        // Builds only 10 strings here, since 1,000,000 characters each already makes about 10
        // million characters in total.
        var testStrings = GenerateTestStrings(_largeDataSizeByte, 10);

        var stopwatch = Stopwatch.StartNew();
        for (int i = 0; i < _largeDataCount; i++)
        {
            var query = $"INSERT INTO {_tempTableName} (ID, Data) VALUES (@ID, @Data);";
            var result = ExecuteSqlQuery(sqlConnection, query, "Inserting Large Data",
                                         new SqlParameter("@ID", i), new SqlParameter("@Data", testStrings[rand.Next(testStrings.Count)]));
            if (!result.Successful) { return result; }
        }
        stopwatch.Stop();

        testResult.TestResults.Add(new TestResult
        {
            ID = testDescription.ID,
            SubTestDescription = testDescription,
            OperationName = $"Inserting large data ({_largeDataCount} x {_largeDataSizeByte:N0} Byte)",
            GroupName = Name,
            Duration = stopwatch.Elapsed
        });
        return new OperationResult();
    }

    private OperationResult LargeDataRead(TestResult testResult, TestSettings testSettings, SqlConnection sqlConnection, Action<LogEntry> log)
    {
        var testDescription = this.SubTests.First(x => x.Enum == (int)SqlSubTests.Read_Large);

        if (log is not null) { log.Invoke(new LogEntry(LogEntry.LogType.Info, $"Starting to Read Large Data")); }

        var rand = new Random();

        var stopwatch = Stopwatch.StartNew();
        for (int i = 0; i < _largeDataCount; i++)
        {
            var query = $"SELECT * FROM {_tempTableName} where ID = @ID";
            // rand.Next(100) yields 0..99, matching the IDs written by LargeDataInsert.
            var result = ExecuteSqlQuery(sqlConnection, query, "Reading Large Data", new SqlParameter("@ID", rand.Next(_largeDataCount)));
            if (!result.Successful) { return result; }
        }

        stopwatch.Stop();

        testResult.TestResults.Add(new TestResult
        {
            ID = testDescription.ID,
            SubTestDescription = testDescription,
            OperationName = $"Reading large data ({_largeDataCount} x {_largeDataSizeByte:N0} Byte)",
            GroupName = Name,
            Duration = stopwatch.Elapsed
        });
        return new OperationResult();
    }
    #endregion ExecuteTests

    #region private methods
    /// <summary>
    /// Enumerable.Repeat yields the 36-character alphabet dataSizeByte times, and each copy
    /// contributes one random character. Each string is therefore dataSizeByte characters long. The
    /// default builds 1,000 records.
    /// </summary>
    private List<string> GenerateTestStrings(int dataSizeByte, int records = 1000)
    {
        var data = new List<string>();
        Random random = new();
        for (int i = 0; i < records; i++)
        {
            data.Add(new string(Enumerable.Repeat("ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789", dataSizeByte)
                    .Select(s => s[random.Next(s.Length)]).ToArray()));
        }
        return data;
    }

    /// <summary>
    /// Tries to drop the table without checking whether the drop succeeds, closes the shared
    /// connection and logs the failed step at Error level.
    /// </summary>
    private TestResult CleanupAndReturn(OperationResult operationResult, SqlConnection sqlConnection, Action<LogEntry> log)
    {
        var script = $@"IF OBJECT_ID('tempdb..{_tempTableName}') IS NOT NULL
                        DROP TABLE {_tempTableName};
    ";
        ExecuteSqlQuery(sqlConnection, script, "Dropping Temp Table");
        sqlConnection.Close();
        log?.Invoke(new LogEntry(LogEntry.LogType.Error, operationResult.ToString()));
        // Callers get a failed TestResult that carries the step's result.
        return new TestResult { GroupName = Name, OperationName = Name, OperationResult = operationResult };
    }
    /// <summary>
    /// Drops any table of this name already in the session before creating it, so the benchmark
    /// starts with an empty table.
    /// </summary>
    private OperationResult CreateTempTable(TestSettings testSettings, SqlConnection sqlConnection, Action<LogEntry> log)
    {
        var script = $@"IF OBJECT_ID('tempdb..{_tempTableName}') IS NOT NULL
                        DROP TABLE {_tempTableName}; CREATE TABLE {_tempTableName}(ID int , Data nvarchar(MAX));
    ";
        return ExecuteSqlQuery(sqlConnection, script, "Creating Temp Table");
    }
    private OperationResult DropTempTable(TestSettings testSettings, SqlConnection sqlConnection, Action<LogEntry> log)
    {
        var script = $@"IF OBJECT_ID('tempdb..{_tempTableName}') IS NOT NULL
                        DROP TABLE {_tempTableName};
    ";
        return ExecuteSqlQuery(sqlConnection, script, "Dropping Temp Table");
    }

    /// <summary>
    /// Uses the given connection if it is open. If it is closed, this opens a separate connection
    /// from the same connection string and closes it at the end. A separate connection is a new
    /// session and cannot see # tables created on the original one.
    /// </summary>
    static OperationResult ExecuteSqlQuery(SqlConnection connection, string script, string? operationName = null, params SqlParameter[] parameters)
    {
        try
        {
            SqlConnection? sqlConnection = null;
            var operationResult = new OperationResult { DetailedMessage = $"{operationName}:\n" };

            if (connection.State == ConnectionState.Closed)
            {
                sqlConnection = new SqlConnection(connection.ConnectionString);
                sqlConnection.Open();
            }

            //GO als Trennung zwischen Statements
            string[] parts = script.Split(new string[] { "GO\n" }, StringSplitOptions.RemoveEmptyEntries);

            // Each part between "GO\n" separators runs as its own command with the same parameters
            // attached.
            foreach (string part in parts)
            {
                using var command = new SqlCommand(part, sqlConnection ?? connection);
                // A SqlParameter can belong to only one parameter collection at a time. Clearing
                // the collection after each part lets the next part's command take the same
                // parameters.
                command.Parameters.AddRange(parameters);

                var dataReader = command.ExecuteReader();

                while (dataReader.Read())
                {
                    // Only the first column of each row is collected; non-blank values are
                    // appended one per line after the operationName line.
                    var dataRow = dataReader[0].ToString();
                    if (!string.IsNullOrWhiteSpace(dataRow))
                    {
                        operationResult.DetailedMessage += dataRow + "\n";
                    }
                };
                dataReader.Close();
                command.Parameters.Clear();
            }

            var messagesForError = new[] { "Error", "Fehler" };
            // Success means the message, in lowercase, does not start with "error" or "fehler" and
            // does not contain "Systemfehler". The check covers the whole DetailedMessage, which
            // begins with the operationName line.
            operationResult.Successful = !messagesForError.Any(x => operationResult.DetailedMessage.ToLower().StartsWith(x.ToLower())) &&
                                         (!operationResult.DetailedMessage?.Contains("Systemfehler") ?? true);

            sqlConnection?.Close();
            return operationResult;
        }
        catch (Exception exc)
        {
            // Any exception, including SQL errors raised by ExecuteReader or Open, becomes an
            // OperationResult built from it instead of propagating.
            return new OperationResult(exc);
        }
    }
    #endregion private methods

}
