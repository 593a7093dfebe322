using System;
using System.IO;
using System.IO.Pipes;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using ZENSANIA.DatabaseManager.Model;
using ZENSANIA.DatabaseManager.ViewModel;

namespace ZENSANIA.DatabaseManager.Helper;

/// <summary>
///     Single-instance channel: a second start hands its request (restore the window, restore a backup
///     file) over a named pipe to the running instance.
/// </summary>
public static class NamedPipeHelper
{
    private static readonly object Lock = new();
    private static CancellationTokenSource? _cancellation;

    /// <summary>
    ///     Name of the pipe; one per user.
    /// </summary>
    public static string PipeName { get; set; } = "ZENSANIA.DatabaseManager." + Environment.UserName;

    /// <summary>
    ///     Handles a received request; by default it restores the main window and the given backup file.
    /// </summary>
    public static Action<OpenNamedPipeModel> MessageReceived { get; set; } = HandleMessage;

    /// <summary>
    ///     Whether the server is listening.
    /// </summary>
    public static bool IsRunning
    {
        get
        {
            lock (Lock)
            {
                return _cancellation != null;
            }
        }
    }

    /// <summary>
    ///     Starts listening for requests of other instances; a running server stays as it is.
    /// </summary>
    public static void StartServer()
    {
        lock (Lock)
        {
            if (_cancellation != null)
                return;

            _cancellation = new CancellationTokenSource();
            CancellationToken token = _cancellation.Token;
            Task.Run(() => ListenAsync(token));
        }
    }

    /// <summary>
    ///     Stops listening.
    /// </summary>
    public static void StopServer()
    {
        lock (Lock)
        {
            _cancellation?.Cancel();
            _cancellation = null;
        }
    }

    /// <summary>
    ///     Sends a request to the running instance; false when none answers within the timeout.
    /// </summary>
    public static bool SendMessage(OpenNamedPipeModel message, int timeoutMilliseconds = 2000)
    {
        try
        {
            using NamedPipeClientStream client = new(".", PipeName, PipeDirection.Out);
            client.Connect(timeoutMilliseconds);
            using StreamWriter writer = new(client);
            writer.WriteLine(JsonSerializer.Serialize(message));
            writer.Flush();
            return true;
        }
        catch (Exception ex) when (ex is TimeoutException or IOException)
        {
            return false;
        }
    }

    private static async Task ListenAsync(CancellationToken token)
    {
        while (!token.IsCancellationRequested)
        {
            try
            {
                await using NamedPipeServerStream server = new(PipeName, PipeDirection.In, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
                await server.WaitForConnectionAsync(token);
                using StreamReader reader = new(server);
                string? line = await reader.ReadLineAsync(token);
                OpenNamedPipeModel? message = string.IsNullOrWhiteSpace(line) ? null : JsonSerializer.Deserialize<OpenNamedPipeModel>(line);
                if (message != null)
                    MessageReceived?.Invoke(message);
            }
            catch (OperationCanceledException)
            {
                return;
            }
            catch (Exception ex) when (ex is IOException or JsonException)
            {
                // A broken or garbled request is dropped; the server goes on listening.
            }
        }
    }

    private static void HandleMessage(OpenNamedPipeModel message)
    {
        ThreadingHelper.InvokeIfRequired(() =>
        {
            ViewModelLocator locator = new();
            if (message.RestoreWindow)
                locator.Main.RestoreMainWindow.Execute(null);
            if (!string.IsNullOrWhiteSpace(message.RestoreFile))
                locator.MainRibbonPage.RestoreDatabaseWithPath(message.RestoreFile);
        });
    }
}
