/*
 * Runs the back end task queue with real zip archive tasks, which need no SQL Server. It also
 * queues SQL tasks aimed at a TestServer that drops every connection, and tasks whose email
 * notices go to a closed loopback port. Each test adds its tasks and then polls until the service
 * reports them all finished with no task active. The queue runs tasks in the background, one after
 * another. The tests check that a failing task or a failing mail does not stop the tasks queued
 * after it. One test changes a static shared mail server and restores it in finally.
 */
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using Microsoft.Extensions.DependencyInjection;
using ZENSANIA.Cryptor;
using ZENSANIA.DatabaseManager.Contracts.Interface;
using ZENSANIA.DatabaseManager.Contracts.Model;
using ZENSANIA.DatabaseManager.Contracts.Model.Email;
using ZENSANIA.DatabaseManager.Contracts.Model.Tasks;
using ZENSANIA.DatabaseManager.SqlWorker;
using ZENSANIA.DatabaseManager.SqlWorker.Services;
using ZENSANIA.SerializeHelper.Model;
using ZENSANIA.SerializeHelper.Serializers;

namespace Backend.Tests.Part004
{
    /// <summary>
    /// The task queue of the back end, with tasks that need no SQL Server (zip archives) and tasks on
    /// a server that can't be reached.
    /// </summary>
    public class TaskQueueTests : IDisposable
    {
        private readonly string _folder = Directory.CreateTempSubdirectory("dbm-queue").FullName;

        public void Dispose() => Directory.Delete(_folder, true);

        /// <summary>
        /// The bytes cycle through 0 to 6, so a size of 10 gives 0,1,2,3,4,5,6,0,1,2; the full path
        /// is returned for use as a task source.
        /// </summary>
        private string WriteFile(string name, int size)
        {
            var path = Path.Combine(_folder, name);
            File.WriteAllBytes(path, Enumerable.Range(0, size).Select(i => (byte)(i % 7)).ToArray());
            return path;
        }

        /// <summary>
        /// The zip file itself is the DestinationPath, and each source becomes a ManagedFile of
        /// type File. The description "Archive &lt;zip name&gt;" is how later asserts tell the
        /// tasks apart.
        /// </summary>
        private static ArchiveInZipTask ArchiveTask(string zipPath, params string[] files) => new()
        {
            DestinationPath = new DestinationPath(zipPath),
            FilesToArchive = files.Select(f => new ManagedFile(f) { Type = ManagedFileType.File }).ToList(),
            TaskDescription = "Archive " + Path.GetFileName(zipPath)
        };

        /// <summary>
        /// Waits for the given number of finished tasks and also for ActiveTask to become null, so
        /// a task that has just finished but is still active is not missed. After 20 seconds the
        /// loop gives up, and the exact-count assert then fails the test.
        /// </summary>
        private static void WaitForFinished(IDatabaseManagerService service, int count)
        {
            var until = DateTime.Now.AddSeconds(20);
            while ((service.FinishedTasks.Count < count || service.ActiveTask != null) && DateTime.Now < until)
            {
                Thread.Sleep(20);
            }

            Assert.Equal(count, service.FinishedTasks.Count);
        }

        [Fact]
        public void Queued_tasks_run_one_at_a_time_and_the_status_shows_them_finished()
        {
            // As the app gets it: the back end registered in a service collection.
            var service = new ServiceCollection().AddDatabaseManagerBackend().BuildServiceProvider().GetRequiredService<IDatabaseManagerService>();
            // The first file is 300,000 bytes and the second 1,000, so a queue that ran tasks in
            // parallel would probably finish "two" before "one".
            var first = WriteFile("a.bak", 300_000);
            var second = WriteFile("b.bak", 1000);

            Assert.True(service.AddArchiveTask(ArchiveTask(Path.Combine(_folder, "one.zip"), first)).Successful);
            Assert.True(service.AddArchiveTask(ArchiveTask(Path.Combine(_folder, "two.zip"), second)).Successful);
            // The third task archives both files into one zip, which is checked below to hold two
            // entries.
            Assert.True(service.AddArchiveTask(ArchiveTask(Path.Combine(_folder, "three.zip"), first, second)).Successful);
            WaitForFinished(service, 3);

            // Sorted by ExecutionTime, the tasks must come out in the order they were added.
            var finished = service.FinishedTasks.OrderBy(t => t.ExecutionTime).ToList();
            Assert.Equal(["Archive one.zip", "Archive two.zip", "Archive three.zip"], finished.Select(t => t.TaskDescription));
            Assert.All(finished, t => Assert.Equal(TaskState.Completed, t.TaskState));
            Assert.All(finished, t => Assert.Contains("Compressing finished", t.TaskLog));
            // A completed archive task reports 100 percent.
            Assert.Equal(100, finished[0].PercentCompleted);
            using (var zip = ZipFile.OpenRead(Path.Combine(_folder, "three.zip")))
            {
                Assert.Equal(2, zip.Entries.Count);
            }

            // GetServerStatus returns the queue state as bytes, not as objects.
            Assert.True(service.GetServerStatus(out var bytes).Successful);
            // The bytes are MessagePack with LZ4, so they must be deserialized with the same
            // method or the read fails.
            var status = BinarySerializer.Deserialize<ConfigurationWorkerStatus>(bytes, BinarySerializeMethod.MessagePackLz4).Value;
            Assert.Null(status.ActiveTask);
            Assert.Empty(status.TaskWaiting);
            Assert.Equal(3, status.TaskFinished.Count);
            Assert.All(status.TaskFinished, t => Assert.Equal(TaskState.Completed, t.TaskState));
        }

        [Fact]
        public void Archive_task_writes_one_zip_and_deletes_the_sources_when_asked()
        {
            // Here the service is built directly, without the service collection.
            var service = new DatabaseManagerService(new FileDirectoryService());
            var file = WriteFile("db.bak", 5000);
            var task = ArchiveTask(Path.Combine(_folder, "db.zip"), file);
            // DeleteFileAfter removes the source file once it has been zipped.
            task.DeleteFileAfter = true;
            task.Compression = Compression.Maximum;

            service.AddArchiveTask(task);
            WaitForFinished(service, 1);

            Assert.Equal(TaskState.Completed, task.TaskState);
            Assert.False(File.Exists(file));
            // The destination already ends in ".zip", so no second ".zip" is added to the file
            // name.
            Assert.False(File.Exists(Path.Combine(_folder, "db.zip.zip")));
            using var zip = ZipFile.OpenRead(Path.Combine(_folder, "db.zip"));
            var entry = Assert.Single(zip.Entries);
            // Entry Length is the uncompressed size, which equals the 5,000 bytes written.
            Assert.Equal(5000, entry.Length);
        }

        [Fact]
        public void Tasks_on_a_server_that_drops_the_connection_fail_and_the_queue_goes_on()
        {
            using var server = new TestServer();
            var service = new DatabaseManagerService(new FileDirectoryService());
            // The backup is aimed at the dropping server and must end in Error.
            var backup = new BackupDatabaseTask
            {
                ServerSetting = server.Dropping(),
                DatabaseName = "Shop",
                BackupFilename = "Shop",
                DestinationPath = new DestinationPath(_folder),
                TempPath = new DestinationPath(Path.Combine(_folder, "temp")),
                TaskDescription = "Backup Shop"
            };

            // The restore gets a real backup file, so its failure comes from the server and not
            // from a missing file.
            var backupFile = new DestinationPath(WriteFile("Shop.bak", 10));
            // Every task in this list is sent through AddRestoreTask, whatever its type, and each
            // targets the dropping server.
            var others = new ITask[]
            {
                new SetDbOwnerTask { ServerSetting = server.Dropping(), DatabaseName = "Shop", DatabaseOwner = new SqlUser { Username = "shop" } },
                new RestoreDatabaseTask { ServerSetting = server.Dropping(), DatabaseName = "Shop", BackupFile = backupFile, TempPath = backup.TempPath },
                new SqlVersionindependentRestoreTask { ServerSetting = server.Dropping(), DatabaseName = "Shop", BackupFile = new DestinationPath(WriteFile("Shop.inbak", 10)) },
                new CreateSnapshotTask { ServerSetting = server.Dropping(), DatabaseName = "Shop", SnapshotDatabaseName = "Shop_snap" },
                new ShrinkDatabaseTask { ServerSetting = server.Dropping(), DatabaseName = "Shop" },
                new TruncateLogTask { ServerSetting = server.Dropping(), DatabaseName = "Shop" },
                new MoveDatabaseToServerTask(new SqlDatabase { Name = "Shop" }, backup.TempPath, server.Dropping()) { DestinationServer = server.Dropping(), NotificationType = NotificationType.None }
            };

            service.AddBackupTask(backup);
            foreach (var task in others)
            {
                service.AddRestoreTask(task);
            }

            // The archive task is queued last, so its completion shows that the queue kept going
            // past every failed task.
            service.AddArchiveTask(ArchiveTask(Path.Combine(_folder, "after.zip"), WriteFile("x.bak", 10)));
            // The count is the eight listed tasks plus the backup and the archive task.
            WaitForFinished(service, others.Length + 2);

            Assert.All(others, t => Assert.Equal(TaskState.Error, t.TaskState));
            Assert.Equal(TaskState.Error, backup.TaskState);
            // A failed backup reports "Error" as its current activity and leaves a non-empty log.
            Assert.Equal("Error", backup.CurrentActivity);
            Assert.False(string.IsNullOrWhiteSpace(backup.TaskLog));
            Assert.Equal(TaskState.Completed, service.FinishedTasks.Single(t => t is ArchiveInZipTask).TaskState);
        }

        [Fact]
        public void A_task_with_an_email_notice_and_a_saved_password_finishes_and_the_next_task_runs()
        {
            var service = new DatabaseManagerService(new FileDirectoryService());
            // Starting a listener on port 0 lets the system choose a free port; stopping it at
            // once leaves a port where connections are refused.
            var closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            int port = ((IPEndPoint)closed.LocalEndpoint).Port;
            closed.Stop();
            var noticed = ArchiveTask(Path.Combine(_folder, "one.zip"), WriteFile("a.bak", 10));
            // With an email notice, the task tries to send mail after its work is done.
            noticed.NotificationType = NotificationType.EmailNotification;
            noticed.SendEmailSettings = new SendEmailSettings
            {
                EmailAdresses = ["ops@example.invalid"],
                EmailServerSetting = new EmailServerSetting
                {
                    ServerName = "Mail", ServerAdress = "127.0.0.1", ServerPort = port,
                    ServerUsername = "dbm", ServerPassword = PasswordCryptor.Encrypt("secret"), SenderAdress = "dbm@example.invalid"
                }
            };

            service.AddArchiveTask(noticed);
            service.AddArchiveTask(ArchiveTask(Path.Combine(_folder, "two.zip"), WriteFile("b.bak", 10)));
            WaitForFinished(service, 2);

            // A failed mail does not change the task's Completed state, and the following task
            // still runs.
            Assert.All(service.FinishedTasks, t => Assert.Equal(TaskState.Completed, t.TaskState));
            // The mail failure is written to the task's own log.
            Assert.Contains("Failure sending mail", noticed.TaskLog);
        }

        [Fact]
        public void A_task_with_an_email_notice_but_no_own_mail_server_finishes_and_the_next_task_runs()
        {
            // The shared default mail server is pointed at a closed loopback port for this test.
            var shared = ZENSANIA.DatabaseManager.SqlWorker.Helper.EmailHelper.MailSenderServer;
            var (sharedServer, sharedPort) = (shared.Server, shared.Port);
            var closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            (shared.Server, shared.Port) = ("127.0.0.1", ((IPEndPoint)closed.LocalEndpoint).Port);
            closed.Stop();
            try
            {
                var service = new DatabaseManagerService(new FileDirectoryService());
                var noticed = ArchiveTask(Path.Combine(_folder, "one.zip"), WriteFile("a.bak", 10));
                noticed.NotificationType = NotificationType.EmailNotification;
                // No EmailServerSetting is given, so the notice has to go through the shared
                // default server changed above.
                noticed.SendEmailSettings = new SendEmailSettings { EmailAdresses = ["ops@example.invalid"] };

                service.AddArchiveTask(noticed);
                service.AddArchiveTask(ArchiveTask(Path.Combine(_folder, "two.zip"), WriteFile("b.bak", 10)));
                WaitForFinished(service, 2);

                Assert.All(service.FinishedTasks, t => Assert.Equal(TaskState.Completed, t.TaskState));
            }
            finally
            {
                (shared.Server, shared.Port) = (sharedServer, sharedPort);
            }
        }

        [Fact]
        public void A_password_zip_is_opened_with_the_task_password_before_the_restore_asks_the_server()
        {
            using var server = new TestServer();
            var service = new DatabaseManagerService(new FileDirectoryService());
            var zip = Path.Combine(_folder, "Shop.zip");
            // The zip is made with a password, so it can only be opened with that password.
            var settings = new ZENSANIA.FileManagementHelper.Model.CompressorSettings { ArchivePassword = "secret" };
            Assert.True(ZENSANIA.FileManagementHelper.Compressor.CompressToZipfile(
                [new ZENSANIA.FileManagementHelper.Model.FileToCompress { FilePath = WriteFile("Shop.bak", 1000) }], zip, settings).Successful);
            // The restore task is given the zip and the same password, and a temp path for the
            // unpacked backup.
            var task = new RestoreDatabaseTask
            {
                ServerSetting = server.Dropping(), DatabaseName = "Shop", BackupFile = new DestinationPath(zip), ArchivePassword = "secret",
                TempPath = new DestinationPath(Path.Combine(_folder, "temp"))
            };

            service.AddRestoreTask(task);
            WaitForFinished(service, 1);

            // The task still fails because the server drops the connection, but the log shows the
            // backup file was found inside the zip, so the zip was opened before the server was
            // contacted.
            Assert.Equal(TaskState.Error, task.TaskState);
            Assert.Contains("Found backupfile (Shop.bak)", task.TaskLog);
        }
    }

    /// <summary>
    /// SQL Server connections that cannot be used: a loopback port nothing listens on, and a
    /// loopback port whose listener drops every connection before the login (fails at once).
    /// </summary>
    internal sealed class TestServer : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system pick a free loopback port.
        /// </summary>
        private readonly TcpListener _listener = new(IPAddress.Loopback, 0);

        public TestServer()
        {
            _listener.Start();
            // The loop accepts each connection and disposes it at once through using, so a client
            // sees the connection closed before any login. The loop runs until the listener is
            // stopped.
            _ = Task.Run(async () =>
            {
                while (true)
                {
                    using var client = await _listener.AcceptTcpClientAsync();
                }
            });
        }

        /// <summary>
        /// Returns a connection to this listener's port, which accepts and then drops every
        /// connection.
        /// </summary>
        public SQLServerConnection Dropping() => Connection(((IPEndPoint)_listener.LocalEndpoint).Port);

        /// <summary>
        /// The probe listener only reserves a free port number; once it is stopped, nothing listens
        /// there and a connection is refused.
        /// </summary>
        public static SQLServerConnection Unreachable()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return Connection(port);
        }

        /// <summary>
        /// The address uses the "tcp:host,port" form of a SqlClient data source, and the Name
        /// "unreachable" is the name that shows in result messages.
        /// </summary>
        private static SQLServerConnection Connection(int port) => new()
        {
            Name = "unreachable",
            ServerAdress = $"tcp:127.0.0.1,{port}",
            SqlUsername = "sa",
            SqlPassword = "not-used"
        };

        /// <summary>
        /// Stopping the listener closes the port and ends the accept loop started in the
        /// constructor.
        /// </summary>
        public void Dispose() => _listener.Stop();
    }
}
