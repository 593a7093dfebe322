/*
 * Runs LBAnalyzer.dll in a child process through the dotnet host and collects its exit code and
 * combined output, to check the help text, the parser errors for a missing or malformed connection
 * string, and the run against an unreachable server. That run must exit non-zero, log an error
 * line, and leave nothing but the log in the output directory.
 */
using System.Diagnostics;

namespace Backend.Tests.Part006
{
    /// <summary>
    /// Starts LBAnalyzer as a user would, from the test's output folder, in a temp working directory.
    /// </summary>
    public class ProgramTests
    {
        [Fact]
        public void Help_PrintsTheOptions()
        {
            var (_, output) = Run("--help");

            Assert.Contains("--connectionString", output);
            Assert.Contains("--outputDirectory", output);
        }

        [Fact]
        public void MissingOrBadConnectionString_GivesTheParsersMessage()
        {
            var (missingExit, missing) = Run();
            var (badExit, bad) = Run("-c", "no connection string");

            // Leaving out the required option gives the parser's message and a non-zero exit.
            Assert.Contains("Required option 'c, connectionString' is missing", missing);
            // A malformed string is rejected by the connection-string parser before any connection
            // is tried.
            Assert.Contains("Format of the initialization string", bad);
            Assert.NotEqual(0, missingExit);
            Assert.NotEqual(0, badExit);
        }

        [Fact]
        public void UnreachableSqlServer_LogsTheFailureAndExitsNonZero()
        {
            string dir = Directory.CreateTempSubdirectory("lb006").FullName;
            string log = Path.Combine(dir, "run.log");

            // Loopback port 1 refuses the connection, and Connect Timeout=2 keeps the failing run
            // short.
            var (exitCode, _) = Run("-c", "Server=127.0.0.1,1;Database=LB;User Id=sa;Password=x;TrustServerCertificate=True;Connect Timeout=2", "-l", log, "-d", dir);

            Assert.NotEqual(0, exitCode);
            Assert.Contains("|ERROR|LbAnalyzer|A network-related", File.ReadAllText(log));
            // The only file in the output directory is the log, so a failed analysis writes no
            // report.
            Assert.Equal(new[] { log }, Directory.GetFiles(dir));
        }

        private static (int ExitCode, string Output) Run(params string[] args)
        {
            // The dotnet CLI sets DOTNET_HOST_PATH during test runs to the host running the tests;
            // outside that, "dotnet" is looked up on PATH.
            var info = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                RedirectStandardInput = true,
                WorkingDirectory = Directory.CreateTempSubdirectory("lb006").FullName
            };
            // The DLL is copied to the test's output folder, so it is run from
            // AppContext.BaseDirectory.
            info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "LBAnalyzer.dll"));
            args.ToList().ForEach(info.ArgumentList.Add);
            using var process = Process.Start(info);
            // Closing stdin means anything that waits for keyboard input gets end of stream
            // instead of hanging.
            process.StandardInput.Close();
            // Stderr is read asynchronously while stdout is read to the end, so neither pipe fills
            // up and blocks the child.
            var error = process.StandardError.ReadToEndAsync();
            string output = process.StandardOutput.ReadToEnd() + error.Result;
            // The run must finish within 30 seconds.
            Assert.True(process.WaitForExit(30000));
            return (process.ExitCode, output);
        }
    }
}
