using System.Diagnostics;

namespace Backend.Tests.Part001
{
    /// <summary>
    /// Runs the benchmark console as a user does, in a temp working folder.
    /// </summary>
    public class BenchmarksConsoleTests : IDisposable
    {
        private readonly string _folder = Directory.CreateTempSubdirectory("benchconsole").FullName;

        public void Dispose() => Directory.Delete(_folder, true);

        private (int ExitCode, string Output) Run(params string[] args)
        {
            var start = new ProcessStartInfo("dotnet") { WorkingDirectory = _folder, RedirectStandardOutput = true, RedirectStandardError = true };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "BenchmarksConsole.dll"));
            foreach (var arg in args) start.ArgumentList.Add(arg);
            using var process = Process.Start(start)!;
            var error = process.StandardError.ReadToEndAsync();
            var output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return (process.ExitCode, output + error.Result);
        }

        [Fact]
        public void List_names_every_test_and_runs_none()
        {
            var (exitCode, output) = Run("-l");

            Assert.Equal(0, exitCode);
            foreach (var name in new[] { "Compression", "CPU", "Crypto", "HDD", "Math", "Memory", "SQL", "Resource" })
                Assert.Contains($"- {name} (", output);
            Assert.DoesNotContain("RESULT", output);
        }

        [Fact]
        public void Named_tests_run_alone_and_save_xml_and_log_in_the_path_folder()
        {
            var resultFolder = Path.Combine(_folder, "out");

            var (exitCode, output) = Run("-t", "cpu", "sql", "-p", resultFolder);

            Assert.Equal(0, exitCode);
            Assert.Contains("----------------- RESULT ------------------", output);
            Assert.Contains("CPU Performance Test", output);
            Assert.Contains("Skipping SQL Tests, no connection was configured", output);
            Assert.DoesNotContain("Cryptography", output);
            Assert.Single(Directory.GetFiles(resultFolder, "*.xml"));
            Assert.Single(Directory.GetFiles(resultFolder, "*.log"));
        }

        [Fact]
        public void Unreachable_sql_server_is_reported_and_the_other_tests_still_run_and_n_saves_nothing()
        {
            File.WriteAllText(Path.Combine(_folder, "Connection.xml"),
                "<ConnectionFavourite><SqlServer><Server>127.0.0.1,1</Server><Authentication><Username>sa</Username></Authentication></SqlServer>" +
                "<Database><DatabaseName>master</DatabaseName></Database></ConnectionFavourite>");

            var (exitCode, output) = Run("-n", "-t", "sql", "cpu");

            Assert.Equal(0, exitCode);
            Assert.Contains("Error testing SQL Performance Test", output);
            Assert.Contains("CPU Performance Test", output);
            Assert.False(Directory.Exists(Path.Combine(_folder, "Results")));
        }

        [Fact]
        public void Disc_test_runs_in_the_d_folder_and_labels_write_and_read_as_measured()
        {
            var discFolder = Directory.CreateDirectory(Path.Combine(_folder, "disc")).FullName;
            var resultFolder = Path.Combine(_folder, "out");
            using var watcher = new FileSystemWatcher(discFolder) { EnableRaisingEvents = true };
            var created = 0;
            watcher.Created += (_, _) => Interlocked.Increment(ref created);

            var (exitCode, _) = Run("-t", "hdd", "-d", discFolder, "-p", resultFolder);

            Assert.Equal(0, exitCode);
            Assert.True(created > 0);
            var xml = System.Xml.Linq.XDocument.Load(Directory.GetFiles(resultFolder, "*.xml").Single());
            var subResults = xml.Descendants("TestResult").Where(x => x.Element("SubTestDescription") != null).ToList();
            Assert.Equal(4, subResults.Count);
            foreach (var sub in subResults)
            {
                var measuredWrite = sub.Element("OperationName")!.Value.StartsWith("Writing");
                Assert.Equal(measuredWrite, sub.Element("SubTestDescription")!.Element("Name")!.Value.Contains("Write"));
            }
        }

        [Fact]
        public void Bad_option_stops_before_any_test()
        {
            var (_, output) = Run("--nonsense");

            Assert.DoesNotContain("Performance Benchmark", output);
        }
    }
}
