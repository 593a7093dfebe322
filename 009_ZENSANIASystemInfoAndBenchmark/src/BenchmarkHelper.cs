/*
 * Finds every concrete type in the loaded assemblies that implements IBenchmarkTest and creates
 * each one with Activator.CreateInstance, either to run it or to describe it. ExecuteBenchmark
 * filters the instances by an optional selection and runs them in ascending ExecutionOrder. It
 * turns exceptions into failed results and sums up the failures on the returned BenchmarkResult.
 * GetPossibleTests and GetPossibleTestNames list the same discovered types without running them.
 */
using ZENSANIA.DataTransfer.DTO.Benchmark;
using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.SystemInfoAndBenchmark.Interface;
using ZENSANIA.SystemInfoAndBenchmark.Model;
using System.Reflection;
using static ZENSANIA.DataTransfer.DTO.Common.LogEntry;

namespace ZENSANIA.SystemInfoAndBenchmark
{
    public static class BenchmarkHelper
    {
        public static BenchmarkResult ExecuteBenchmark(TestSettings testSettings, ExecutionSelection? selection = null)
        {
            Type type = typeof(IBenchmarkTest);
            BenchmarkResult benchmarkResult = new BenchmarkResult();
            List<TestResult> errors = null;
            Dictionary<int, IBenchmarkTest> instances = new Dictionary<int, IBenchmarkTest>();
            // Scans the types of every assembly already loaded into the AppDomain, leaving out the
            // interface itself.
            foreach (Type p in AppDomain.CurrentDomain.GetAssemblies().SelectMany(s => s.GetTypes()).Where(p => type.IsAssignableFrom(p)).Where(x=>!x.IsInterface).ToList())
            {
                if (Activator.CreateInstance(p) is IBenchmarkTest instance)
                {
                    // A null or empty SelectedTests list applies no ID filter; otherwise only
                    // tests whose ID is listed pass.
                    if (selection?.SelectedTests?.Any() == true && !selection?.SelectedTests?.Contains(instance.ID) == true)
                        continue;
                    // Names are compared lowercased, so "compression" matches ShortName
                    // "Compression"; when both lists are given, a test must pass both filters.
                    if (selection?.SelectedTestNames?.Any() == true && !selection?.SelectedTestNames?.Select(x => x.ToLowerInvariant())?.Contains(instance.ShortName.ToLowerInvariant()) == true)
                        continue;
                    // Keyed by ExecutionOrder, so a later discovered type with the same order
                    // value replaces an earlier one and only that one runs.
                    instances[instance.ExecutionOrder] = instance;
                }
            }

            // Execute tests in order of ExecutionOrder property
            foreach (var kvp in instances.OrderBy(x => x.Key))
            {
                var instance = kvp.Value;
                try
                {
                    TestResult testResult = instance?.ExecuteTest(testSettings);
                    benchmarkResult.TestResult.Add(testResult);
                }
                catch (Exception ex)
                {
                    // One failing test does not stop the run: the exception is logged with its
                    // stack trace and recorded as a zero-duration result that carries the
                    // exception.
                    var text = $"Error testing {instance.Name} ({ex.Message})";
                    testSettings.OnLog?.Invoke(new LogEntry(LogType.Error, text + "\n" + ex.StackTrace));
                    benchmarkResult.TestResult.Add(new TestResult()
                    {
                        GroupName = instance.Name,
                        Duration = TimeSpan.Zero,
                        OperationName = text,
                        OperationResult = new OperationResult(ex)
                    });
                }
            }


            // Any unsuccessful result, including the ones built in the catch block, marks the
            // whole benchmark as failed; with no errors the default OperationResult is kept.
            errors = benchmarkResult.TestResult.Where(x => !x.OperationResult.Successful)?.ToList();
            if (errors?.Any() == true)
                benchmarkResult.OperationResult = new OperationResult()
                {
                    Successful = false,
                    ShortMessage = $"Test finished with errors",
                    DetailedMessage = $"Errors in Test(s):\n" + string.Join("\n", errors?.Select(x => $"{x.OperationName}:\n{x.OperationResult}"))

                };

            return benchmarkResult;
        }

        public static List<string> GetPossibleTestNames()
        {
            // Formats each entry as ShortName followed by Name in brackets, e.g. "Compression
            // (Compression Performance Test)".
            return GetPossibleTests().Select(x => $"{x.ShortName} ({x.Name})")?.ToList();
        }

        public static List<TestDescription> GetPossibleTests()
        {
            Type type = typeof(IBenchmarkTest);

            List<TestDescription> possibleTzpes = new List<TestDescription>();
            foreach (Type p in AppDomain.CurrentDomain.GetAssemblies().SelectMany(s => s.GetTypes()).Where(p => type.IsAssignableFrom(p)).Where(x => !x.IsInterface).ToList())
            {
                // Each type is instantiated only to read its descriptive properties; ExecuteTest
                // is not called.
                if (Activator.CreateInstance(p) is IBenchmarkTest instance)
                {
                    possibleTzpes.Add(new TestDescription()
                    {
                        Name = instance.Name, Description = instance.Description, ID = instance.ID, ShortName = instance.ShortName
                    });
                }
            }

            return possibleTzpes;
        }
    }
}
