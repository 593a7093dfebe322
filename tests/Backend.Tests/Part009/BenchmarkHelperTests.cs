using ZENSANIA.DataTransfer.DTO.Benchmark;
using ZENSANIA.SystemInfoAndBenchmark;
using ZENSANIA.SystemInfoAndBenchmark.Model;

namespace Backend.Tests.Part009
{
    public class BenchmarkHelperTests
    {
        [Fact]
        public void Disc_test_runs_in_the_given_folder_with_write_and_read_labelled_as_measured()
        {
            var folder = Directory.CreateTempSubdirectory("disc").FullName;
            using var watcher = new FileSystemWatcher(folder) { EnableRaisingEvents = true };
            var created = 0;
            watcher.Created += (_, _) => Interlocked.Increment(ref created);
            try
            {
                var result = BenchmarkHelper.ExecuteBenchmark(new TestSettings { CustomDiscTestPath = folder },
                    new ExecutionSelection { SelectedTestNames = new List<string> { "HDD" } });

                var disc = Assert.Single(result.TestResult);
                Assert.True(result.OperationResult.Successful);
                foreach (TestResult sub in disc.TestResults)
                {
                    var measuredWrite = sub.OperationName.StartsWith("Writing");
                    Assert.Equal(measuredWrite, sub.SubTestDescription.Name.Contains("Write"));
                }
                Assert.True(created > 0);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void Tests_with_distinct_orders_all_run_in_order()
        {
            var result = BenchmarkHelper.ExecuteBenchmark(new TestSettings(),
                new ExecutionSelection { SelectedTestNames = new List<string> { "sql", "cpu" } });

            Assert.Equal(2, result.TestResult.Count);
            Assert.Equal("CPU Performance Test", result.TestResult[0].OperationName);
        }
    }
}
