/*
 * Samples this process's own CPU time and memory over fixed time windows, first with the process
 * idle and then while it creates its own CPU and allocation load. ExecuteTest runs the three
 * sub-tests in sequence on the calling thread. Each sub-test looks up its SubTests entry by enum
 * value and appends one child TestResult to the shared parent result. Each child records its
 * sub-test identity, a summary name and its own elapsed time. Full statistics go only to the
 * optional log callback. One call blocks for at least about 150 seconds: 60 + 60 + 30 seconds of
 * sampling, plus up to 5 seconds of task shutdown.
 */
using ZENSANIA.DataTransfer.DTO.Benchmark;
using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.SystemInfoAndBenchmark.Interface;
using ZENSANIA.SystemInfoAndBenchmark.Model;
using System.Diagnostics;

namespace ZENSANIA.SystemInfoAndBenchmark.Tests
{
    public class SystemResourceTest : IBenchmarkTest
    {
        /// <summary>
        /// Shared by the CPU and memory sub-tests, so each collects about 60 / 0.5 = 120 samples.
        /// </summary>
        private const int _monitoringDurationSeconds = 60; // 1 minute
        /// <summary>
        /// Used only by the load sub-test, giving about 60 samples at the interval below.
        /// </summary>
        private const int _loadTestDurationSeconds = 30; // 30 seconds
        /// <summary>
        /// Every sampling loop sleeps this long before each sample, so the first sample is taken
        /// only after one full interval.
        /// </summary>
        private const int _monitoringIntervalMs = 500; // Sample every 500ms

        public string Description => "Tests system resource monitoring capabilities including CPU and memory usage under various load conditions";
        public int ExecutionOrder => 6;
        public Guid ID => Guid.Parse("C5D6E7F8-90AB-CDEF-1234-567890ABCDEF");
        public string Name => "System Resource Monitoring Test";
        public string ShortName => "Resource";

        /// <summary>
        /// Expression-bodied, so every access builds a new list with fresh entries; the enum values
        /// link each entry to the private method that fills its result.
        /// </summary>
        public List<TestDescription> SubTests =>
        [
            new("CPU Monitoring Test", (int)SystemResourceSubTests.CpuMonitoringTest, Guid.Parse("D6E7F890-ABCD-EF12-3456-7890ABCDEF12")),
            new("Memory Monitoring Test", (int)SystemResourceSubTests.MemoryMonitoringTest, Guid.Parse("E7F89012-BCDE-F123-4567-890ABCDEF123")),
            new("System Load Test", (int)SystemResourceSubTests.SystemLoadTest, Guid.Parse("F8901234-CDEF-1234-5678-90ABCDEF1234")),
            ];

        /// <summary>
        /// A null testSettings is tolerated and only disables logging. The parent Duration is the
        /// wall time of all three sub-tests, including their sleeps and the load shutdown wait.
        /// </summary>
        public TestResult ExecuteTest(TestSettings testSettings)
        {
            var stopwatch = Stopwatch.StartNew();
            var testResult = new TestResult();
            var log = testSettings?.OnLog;

            log?.Invoke(new LogEntry(LogEntry.LogType.Process, "Starting System Resource Tests"));

            stopwatch.Start();
            CpuMonitoringTestImplementation(testResult, log);
            MemoryMonitoringTestImplementation(testResult, log);
            SystemLoadTestImplementation(testResult, log);
            stopwatch.Stop();

            testResult.OperationName = Name;
            testResult.Duration = stopwatch.Elapsed;
            return testResult;
        }

        private void CpuMonitoringTestImplementation(TestResult testResult, Action<LogEntry>? log)
        {
            // First throws InvalidOperationException if no entry carries this enum value, so the
            // SubTests list and the enum must stay in step.
            var subTest = SubTests.First(x => x.Enum == (int)SystemResourceSubTests.CpuMonitoringTest);

            log?.Invoke(new LogEntry(LogEntry.LogType.Process, "Testing CPU monitoring capabilities..."));

            // The process handle is read directly, with no Refresh call; this loop uses only
            // TotalProcessorTime.
            var process = Process.GetCurrentProcess();
            var sw = Stopwatch.StartNew();
            var cpuReadings = new List<double>();

            var lastTime = DateTime.UtcNow;
            // The baseline is taken before the first sleep, so the first interval is measured from
            // the loop's start.
            var lastProcessorTime = process.TotalProcessorTime;

            while (sw.Elapsed.TotalSeconds < _monitoringDurationSeconds)
            {
                Thread.Sleep(_monitoringIntervalMs);

                var currentTime = DateTime.UtcNow;
                var currentProcessorTime = process.TotalProcessorTime;

                // Calculate CPU usage for this interval
                var timeDelta = (currentTime - lastTime).TotalMilliseconds;
                var cpuDelta = (currentProcessorTime - lastProcessorTime).TotalMilliseconds;
                // Normalizes by core count, so the value is the share of total machine capacity
                // used by this process. Example with 4 cores: 1000 ms of CPU time over a 500 ms
                // interval gives 1000 / (4 * 500) * 100 = 50%.
                var cpuUsagePercent = (cpuDelta / (Environment.ProcessorCount * timeDelta)) * 100.0;

                // Drops negative values and NaN or infinity, which appear when timeDelta is 0,
                // because every comparison with NaN is false.
                if (cpuUsagePercent >= 0 && cpuUsagePercent <= 100 * Environment.ProcessorCount)
                    cpuReadings.Add(cpuUsagePercent);

                lastTime = currentTime;
                lastProcessorTime = currentProcessorTime;
            }

            sw.Stop();

            // If every sample was rejected, all three statistics are reported as 0 instead of
            // letting Average, Max or Min throw on an empty list.
            var avgCpu = cpuReadings.Count > 0 ? cpuReadings.Average() : 0;
            var maxCpu = cpuReadings.Count > 0 ? cpuReadings.Max() : 0;
            var minCpu = cpuReadings.Count > 0 ? cpuReadings.Min() : 0;

            // Only the average and the maximum go into the result name; the minimum appears only
            // in the log.
            testResult.TestResults.Add(new TestResult()
            {
                ID = subTest.ID,
                SubTestDescription = subTest,
                OperationName = $"CPU Monitoring ({_monitoringDurationSeconds}s, {cpuReadings.Count} readings) - Avg: {avgCpu:F1}%, Max: {maxCpu:F1}%",
                GroupName = Name,
                Duration = sw.Elapsed
            });

            log?.Invoke(new LogEntry(LogEntry.LogType.Process, $"CPU Usage - Avg: {avgCpu:F1}%, Min: {minCpu:F1}%, Max: {maxCpu:F1}%"));
        }

        private void MemoryMonitoringTestImplementation(TestResult testResult, Action<LogEntry>? log)
        {
            var subTest = SubTests.First(x => x.Enum == (int)SystemResourceSubTests.MemoryMonitoringTest);

            log?.Invoke(new LogEntry(LogEntry.LogType.Process, "Testing memory monitoring capabilities..."));

            var process = Process.GetCurrentProcess();
            var sw = Stopwatch.StartNew();
            var memoryReadings = new List<long>();
            var gcMemoryReadings = new List<long>();

            // The loop body runs at least once because the stopwatch starts near zero, so both
            // lists are never empty when Average, Max and Min run below.
            while (sw.Elapsed.TotalSeconds < _monitoringDurationSeconds)
            {
                Thread.Sleep(_monitoringIntervalMs);

                // Refresh process info to get current memory usage
                process.Refresh();

                // Working set (physical memory used by process)
                memoryReadings.Add(process.WorkingSet64);

                // GC managed memory
                gcMemoryReadings.Add(GC.GetTotalMemory(false));
            }

            sw.Stop();

            // Converts bytes to MB; for example, 52,428,800 bytes / 1,048,576 = 50.0 MB.
            var avgWorkingSetMB = memoryReadings.Average() / (1024.0 * 1024.0);
            var maxWorkingSetMB = memoryReadings.Max() / (1024.0 * 1024.0);
            var minWorkingSetMB = memoryReadings.Min() / (1024.0 * 1024.0);
            var avgGcMB = gcMemoryReadings.Average() / (1024.0 * 1024.0);
            var maxGcMB = gcMemoryReadings.Max() / (1024.0 * 1024.0);

            testResult.TestResults.Add(new TestResult()
            {
                ID = subTest.ID,
                SubTestDescription = subTest,
                OperationName = $"Memory Monitoring ({_monitoringDurationSeconds}s, {memoryReadings.Count} readings) - Avg: {avgWorkingSetMB:F1}MB, Max: {maxWorkingSetMB:F1}MB",
                GroupName = Name,
                Duration = sw.Elapsed
            });

            log?.Invoke(new LogEntry(LogEntry.LogType.Process, $"Working Set - Avg: {avgWorkingSetMB:F1}MB, Min: {minWorkingSetMB:F1}MB, Max: {maxWorkingSetMB:F1}MB"));
            log?.Invoke(new LogEntry(LogEntry.LogType.Process, $"GC Memory - Avg: {avgGcMB:F1}MB, Max: {maxGcMB:F1}MB"));
        }

        private void SystemLoadTestImplementation(TestResult testResult, Action<LogEntry>? log)
        {
            var subTest = SubTests.First(x => x.Enum == (int)SystemResourceSubTests.SystemLoadTest);

            log?.Invoke(new LogEntry(LogEntry.LogType.Process, "Testing system under load..."));

            var process = Process.GetCurrentProcess();
            var sw = Stopwatch.StartNew();
            var cpuReadings = new List<double>();
            var memoryReadings = new List<long>();

            // Start CPU intensive background work
            var cancellationToken = new CancellationTokenSource();
            // Holds one CPU task per logical processor plus one allocation task, so all of them
            // can be awaited together after cancellation.
            var loadTasks = new List<Task>();

            var lastTime = DateTime.UtcNow;
            // The CPU baseline is taken before the load tasks start, so the first interval
            // includes their start-up.
            var lastProcessorTime = process.TotalProcessorTime;

            // Start background CPU load tasks
            for (int i = 0; i < Environment.ProcessorCount; i++)
            {
                loadTasks.Add(Task.Run(() =>
                {
                    var random = new Random();
                    // The token is checked only between batches of 10,000 square roots, so each
                    // task stops after finishing its current batch.
                    while (!cancellationToken.Token.IsCancellationRequested)
                    {
                        // CPU intensive computation
                        for (int j = 0; j < 10000; j++)
                        {
                            Math.Sqrt(random.NextDouble() * 1000);
                        }
                    }
                }, cancellationToken.Token));
            }

            // Start memory allocation task
            loadTasks.Add(Task.Run(() =>
                {
                    var allocations = new List<byte[]>();
                    var random = new Random();

                    while (!cancellationToken.Token.IsCancellationRequested)
                    {
                        // Allocate some memory
                        for (int i = 0; i < 100; i++)
                        {
                            // Random.Next excludes its upper bound, so each array is 1,024 to
                            // 10,239 bytes, about 5.6 KB on average.
                            allocations.Add(new byte[random.Next(1024, 10240)]);
                        }

                        // Keep memory pressure but don't grow indefinitely
                        if (allocations.Count > 10000)
                        {
                            allocations.RemoveRange(0, 5000);
                        }

                        // This sleep limits allocation to about 100 arrays per 10 ms plus
                        // allocation time.
                        Thread.Sleep(10);
                    }
                }, cancellationToken.Token));

            // Monitor system performance under load
            while (sw.Elapsed.TotalSeconds < _loadTestDurationSeconds)
            {
                Thread.Sleep(_monitoringIntervalMs);

                var currentTime = DateTime.UtcNow;
                var currentProcessorTime = process.TotalProcessorTime;

                // Calculate CPU usage
                var timeDelta = (currentTime - lastTime).TotalMilliseconds;
                var cpuDelta = (currentProcessorTime - lastProcessorTime).TotalMilliseconds;
                var cpuUsagePercent = (cpuDelta / (Environment.ProcessorCount * timeDelta)) * 100.0;

                if (cpuUsagePercent >= 0 && cpuUsagePercent <= 100 * Environment.ProcessorCount)
                    cpuReadings.Add(cpuUsagePercent);

                // Record memory
                process.Refresh();
                memoryReadings.Add(process.WorkingSet64);

                lastTime = currentTime;
                lastProcessorTime = currentProcessorTime;
            }

            // Stop the load generation
            cancellationToken.Cancel();

            try
            {
                // WaitAll gives up after 5 seconds and its false result is not checked, so a task
                // still running at that point is not waited for.
                Task.WaitAll([.. loadTasks], TimeSpan.FromSeconds(5));
            }
            catch (AggregateException) { /* Expected when cancelling */ }

            sw.Stop();

            // The averages and maxima are used only in the log lines, because the load result name
            // holds just the duration and the thread count.
            var avgCpu = cpuReadings.Count > 0 ? cpuReadings.Average() : 0;
            var maxCpu = cpuReadings.Count > 0 ? cpuReadings.Max() : 0;
            var avgMemoryMB = memoryReadings.Count > 0 ? memoryReadings.Average() / (1024.0 * 1024.0) : 0;
            var maxMemoryMB = memoryReadings.Count > 0 ? memoryReadings.Max() / (1024.0 * 1024.0) : 0;

            testResult.TestResults.Add(new TestResult()
            {
                ID = subTest.ID,
                SubTestDescription = subTest,
                OperationName = $"System Load Test ({_loadTestDurationSeconds}s, {Environment.ProcessorCount} CPU threads)",
                GroupName = Name,
                Duration = sw.Elapsed
            });

            log?.Invoke(new LogEntry(LogEntry.LogType.Process, $"Under Load - CPU Avg: {avgCpu:F1}%, Max: {maxCpu:F1}%"));
            log?.Invoke(new LogEntry(LogEntry.LogType.Process, $"Under Load - Memory Avg: {avgMemoryMB:F1}MB, Max: {maxMemoryMB:F1}MB"));

            // Disposed only after the wait above, so the tasks have had up to 5 seconds to finish
            // reading the token.
            cancellationToken.Dispose();

            // Force garbage collection to clean up
            GC.Collect();
        }
    }
}
