/*
 * Uses the TestServer helper to get SQL Server connections that fail at once, and checks that the
 * service returns those failures as results instead of throwing. The snapshot test needs no
 * server: it compares the T-SQL text built by SnapshotOperationHelper with a fixed string.
 */
using ZENSANIA.DatabaseManager.Contracts.Model;
using ZENSANIA.DatabaseManager.SqlWorker;
using ZENSANIA.DatabaseManager.SqlWorker.Operations;
using ZENSANIA.DatabaseManager.SqlWorker.Services;

namespace Backend.Tests.Part004
{
    /// <summary>
    /// Direct calls that need a SQL Server, against one that cannot be reached, and the T-SQL the
    /// snapshot operations build.
    /// </summary>
    public class SqlServerTests
    {
        [Fact]
        public void Server_info_of_an_unreachable_server_is_a_failure_with_its_log()
        {
            var service = new DatabaseManagerService(new FileDirectoryService());
            // The connection targets a loopback port that nothing listens on, so the connect is
            // refused quickly.
            var connection = TestServer.Unreachable();

            var result = service.GetSqlServerInfos(connection, out var info);

            Assert.False(result.Successful);
            // The message names the connection by its Name, which the helper sets to
            // "unreachable".
            Assert.Equal("Could not connect to server unreachable", result.ShortMessage);
            // Even on failure the info object is filled in with the connection's address.
            Assert.Equal(connection.ServerAdress, info.ServerAdress);
            Assert.Contains(result.LogEntries, l => l.Message.StartsWith("Connection failed"));
        }

        [Fact]
        public void Direct_calls_to_a_server_that_drops_the_connection_fail()
        {
            using var server = new TestServer();
            var service = new DatabaseManagerService(new FileDirectoryService());

            // ExecuteQuery leaves its out table null when the query cannot run.
            Assert.False(service.ExecuteQuery(server.Dropping(), new SqlDatabase { Name = "master" }, "SELECT 1", out var table).Successful);
            Assert.Null(table);
            Assert.False(service.GetAllDatabases(server.Dropping(), [SqlDatabaseDetails.Size], out _, null).Successful);
        }

        [Fact]
        public void Snapshot_create_command_names_one_sparse_file_per_data_file_and_escapes_names()
        {
            // The first data file gets "Shop_snap.snapshot" in the folder of its .mdf file, and
            // the second gets "Shop_snap_2.snapshot", numbered from 2. The source name "Shop]1"
            // becomes [Shop]]1] with its bracket doubled, and a logical name with a quote stays as
            // it is inside brackets.
            var command = SnapshotOperationHelper.BuildSnapshotCreateCommand("Shop]1", "Shop_snap", [("Shop", "/var/opt/mssql/data/Shop.mdf"), ("Shop'2", "/data/Shop2.ndf")]);

            Assert.Equal(
                "CREATE DATABASE [Shop_snap] ON ( NAME = [Shop], FILENAME = '/var/opt/mssql/data/Shop_snap.snapshot' ), " +
                "( NAME = [Shop'2], FILENAME = '/data/Shop_snap_2.snapshot' ) AS SNAPSHOT OF [Shop]]1];",
                command);
            // EscapeLiteral doubles each single quote, so the value can sit inside a T-SQL string
            // literal.
            Assert.Equal("'O''Neil'", $"'{SnapshotOperationHelper.EscapeLiteral("O'Neil")}'");
        }
    }
}
