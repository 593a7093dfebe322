/*
 * Runs the git executable in a given directory with an argument list. It captures the exit code
 * and the trimmed UTF-8 standard output and error in a result record. RunAsync builds the process
 * through CreateProcess, starts it, and reads both streams concurrently while waiting for exit.
 */
namespace NormeRex.G3.Trolley.Services.Git;

public sealed record GitCliResult(int ExitCode, string StandardOutput, string StandardError)
{
    public bool IsSuccess => ExitCode == 0;
}

public sealed class GitCli : IGitCli
{
    public async Task<GitCliResult> RunAsync(string workingDirectory, IReadOnlyList<string> arguments, CancellationToken cancellationToken = default)
    {
        using var process = CreateProcess(workingDirectory, arguments);
        try
        {
            process.Start();
        }
        catch (Exception exception)
        {
            // A start failure, such as git not being found, is not thrown. It becomes exit code -1
            // with the exception message as the error text, so IsSuccess is false.
            return new GitCliResult(-1, string.Empty, exception.Message);
        }

        // Both reads start before waiting for exit. Reading only afterwards could stall if git
        // fills a redirected pipe buffer while the parent is not draining it.
        var stdoutTask = process.StandardOutput.ReadToEndAsync(cancellationToken);
        var stderrTask = process.StandardError.ReadToEndAsync(cancellationToken);
        await process.WaitForExitAsync(cancellationToken).ConfigureAwait(false);
        var stdout = await stdoutTask.ConfigureAwait(false);
        var stderr = await stderrTask.ConfigureAwait(false);

        // TrimEnd drops the trailing newline git prints, so one-line output such as a branch name
        // can be compared directly.
        return new GitCliResult(process.ExitCode, stdout.TrimEnd(), stderr.TrimEnd());
    }

    private static System.Diagnostics.Process CreateProcess(string workingDirectory, IReadOnlyList<string> arguments)
    {
        var startInfo = new System.Diagnostics.ProcessStartInfo
        {
            FileName = "git",
            WorkingDirectory = workingDirectory,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
            CreateNoWindow = true,
            StandardOutputEncoding = System.Text.Encoding.UTF8,
            StandardErrorEncoding = System.Text.Encoding.UTF8,
        };

        // ArgumentList passes each entry as one argument, so paths or messages containing spaces
        // need no manual quoting.
        foreach (var argument in arguments)
        {
            startInfo.ArgumentList.Add(argument);
        }

        return new System.Diagnostics.Process { StartInfo = startInfo };
    }
}
