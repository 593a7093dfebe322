/*
 * Points the static NamedPipeHelper at a pipe name unique to this run and replaces its message
 * handler with one that completes a TaskCompletionSource. A real running instance on the normal
 * pipe therefore cannot take part. A send before the server starts must fail, and a send after it
 * starts must reach the handler with both fields intact. The finally block puts back the original
 * name and handler and stops the server even when an assert fails.
 */
using ZENSANIA.DatabaseManager.Helper;
using ZENSANIA.DatabaseManager.Model;

namespace Backend.Tests.Part002;

/// <summary>
/// A second start hands its backup file to the running instance over the named pipe.
/// </summary>
public class SingleInstanceTests
{
    [Fact]
    public async Task The_running_instance_receives_the_file_of_a_second_start()
    {
        string originalName = NamedPipeHelper.PipeName;
        var originalHandler = NamedPipeHelper.MessageReceived;
        // RunContinuationsAsynchronously keeps the awaiting test code off the thread that calls
        // TrySetResult from inside the pipe server.
        var received = new TaskCompletionSource<OpenNamedPipeModel>(TaskCreationOptions.RunContinuationsAsynchronously);
        // Eight hex characters of a new Guid make the pipe name unique to each run.
        NamedPipeHelper.PipeName = "dbm-test-" + Guid.NewGuid().ToString("N")[..8];
        NamedPipeHelper.MessageReceived = message => received.TrySetResult(message);
        try
        {
            // No instance is running yet.
            Assert.False(NamedPipeHelper.SendMessage(new OpenNamedPipeModel { RestoreWindow = true }, 200));

            NamedPipeHelper.StartServer();
            Assert.True(NamedPipeHelper.SendMessage(new OpenNamedPipeModel { RestoreWindow = true, RestoreFile = "/backups/db.bak" }));

            // WaitAsync limits the wait to five seconds, so a message that never arrives fails the
            // test instead of hanging it.
            OpenNamedPipeModel message = await received.Task.WaitAsync(TimeSpan.FromSeconds(5));
            Assert.True(message.RestoreWindow);
            Assert.Equal("/backups/db.bak", message.RestoreFile);

            // After StopServer, IsRunning has to report false.
            NamedPipeHelper.StopServer();
            Assert.False(NamedPipeHelper.IsRunning);
        }
        finally
        {
            NamedPipeHelper.StopServer();
            NamedPipeHelper.PipeName = originalName;
            NamedPipeHelper.MessageReceived = originalHandler;
        }
    }
}
