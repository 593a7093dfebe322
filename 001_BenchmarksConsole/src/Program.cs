/*
 * Runs the benchmark from the console. It parses the arguments, may only list the test names,
 * loads SQL connection favourites from Connection.xml in the working directory, runs the selected
 * tests and prints a result block. Unless file output is disabled, the result is saved as XML plus
 * a .log text file in the custom path or the Results folder. If the XML save fails, both files go
 * to a folder under the system temp path instead. The parse callbacks reach Main only through the
 * static _startupArgs and _stop fields, so parsing must finish before the rest of Main runs. On
 * Windows, the output folder is then opened in Explorer.
 */
using CommandLine;
using ZENSANIA.DataTransfer.DTO.Benchmark;
using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.DataTransfer.DTO.Launcher;
using ZENSANIA.SerializeHelper;
using ZENSANIA.SerializeHelper.Model;
using ZENSANIA.SystemInfoAndBenchmark;
using ZENSANIA.SystemInfoAndBenchmark.Model;
using BenchmarksConsole.Model;

namespace BenchmarksConsole
{
    internal static class Program
    {
        private static StartupArgsSettings _startupArgs = null;
        /// <summary>
        /// Either parse callback sets this flag. Main returns right after parsing when it is true,
        /// so listing tests skips the benchmark.
        /// </summary>
        private static bool _stop = false;

        private static readonly string CurrentDirectory = Directory.GetCurrentDirectory();
        private static readonly string CurrentResultDirectory = Path.Combine(Directory.GetCurrentDirectory(), "Results");
        /// <summary>
        /// The timestamp is fixed once when the class initialises, so the .xml and .log files share
        /// one base name.
        /// </summary>
        private static readonly string ResultFilename = $"ZENSANIA-BenchmarkResult-{DateTime.Now:yyyy.MM.dd-HH-mm-ss}";
        private static readonly string TempResultDirectory = Path.Combine(Path.GetTempPath(), "ZensaniaPerformanceBenchmark");


        private static void Main(string[] args)
        {
            Parser.Default.ParseArguments<StartupArgsSettings>(args).WithParsed(PaseArguments).WithNotParsed(PasingArgsError);
            if (_stop) return;

            Console.WriteLine("----------------- ZENSANIA Performance Benchmark -----------------");

            var favouriteEntries = new Deserializer().OpenFromXml<ConnectionFavourite>(CurrentDirectory, out var sqlDeserializeReturn, null, "Connection.xml");
            // A failed load only prints the error, and the benchmark still runs with whatever the
            // deserializer returned.
            if(!sqlDeserializeReturn.Successful) Console.WriteLine(sqlDeserializeReturn.Error);


            var testSettings = new TestSettings
            {
                OnLog = Console.WriteLine,
                SqlConnection = favouriteEntries,
                CustomDiscTestPath = _startupArgs.CustomDiscTestpath?.Replace("\"", string.Empty),
            };

            var executionSelection = new ExecutionSelection
            {
                SelectedTestNames = _startupArgs?.TestsToExecute?.ToList()
            };

            var benchmarkResult = BenchmarkHelper.ExecuteBenchmark(testSettings, executionSelection);

            var resultString = "----------------- RESULT ------------------";
            // Each test result is appended on its own line after the header, and this same string
            // later becomes the .log file.
            benchmarkResult.TestResult.ForEach(x=> resultString += "\n" + x);

            Console.WriteLine(resultString);

            if(_startupArgs?.DisableFileOutput != true)
            {
                var serialize = new Serializer().SaveObjectToXml(benchmarkResult,
                    _startupArgs?.CustomResultOutputPath ?? CurrentResultDirectory, ResultFilename + ".xml");

                if (serialize.Successful)
                {
                    File.WriteAllText(Path.Combine(_startupArgs?.CustomResultOutputPath ?? CurrentResultDirectory, ResultFilename + ".log"), resultString);
                    if (OperatingSystem.IsWindows()) System.Diagnostics.Process.Start("explorer.exe", _startupArgs?.CustomResultOutputPath ?? CurrentResultDirectory);
                }
                else
                {

                    // This fallback folder sits under the system temp path and is created first
                    // because it may not exist yet.
                    if (!Directory.Exists(TempResultDirectory)) Directory.CreateDirectory(TempResultDirectory);
                    new Serializer().SaveObjectToXml(benchmarkResult, TempResultDirectory, ResultFilename + ".xml");
                    File.WriteAllText(Path.Combine(TempResultDirectory, ResultFilename + ".log"), resultString);
                    if (OperatingSystem.IsWindows()) System.Diagnostics.Process.Start("explorer.exe", TempResultDirectory);
                }
            }
        }


        private static void PaseArguments(StartupArgsSettings o)
        {
            _startupArgs = o;
            if (o.ListPossibleTests)
            {
                _stop = true;
                Console.WriteLine("----------------- Available Tests ------------------");
                BenchmarkHelper.GetPossibleTestNames().Select(x => "- " + x).ToList().ForEach(Console.WriteLine);
            }
        }

        private static void PasingArgsError(IEnumerable<CommandLine.Error> obj)
        {
            var errors = obj.ToList();
            if (errors.Any(x => x.Tag != ErrorType.HelpRequestedError || x.Tag != ErrorType.HelpVerbRequestedError))
                _stop = true;

            foreach (var e in errors)
            {
                // Printing stops at the first help request, so tags listed after it are not shown.
                if(e.Tag == ErrorType.HelpRequestedError || e.Tag == ErrorType.HelpVerbRequestedError) break;

                Console.WriteLine($"{e.Tag}");
            }
        }
    }
}
