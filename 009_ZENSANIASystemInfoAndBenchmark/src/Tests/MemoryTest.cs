/*
 * Measures memory performance with three sub-benchmarks that always run in the same order. The
 * first allocates 100,000-byte arrays over and over. The second copies and then reads about 1000
 * MiB of int arrays, and the third garbage-collects a million 1 KiB arrays. ExecuteTest passes one
 * parent TestResult to each step. Each step looks up its own TestDescription in SubTests, times
 * its work with its own Stopwatch and appends one child result, while the parent records the total
 * time. Progress and figures go to the optional OnLog callback.
 */
using System.Diagnostics;
using System.Runtime;
using ZENSANIA.DataTransfer.DTO.Benchmark;
using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.SystemInfoAndBenchmark.Interface;
using ZENSANIA.SystemInfoAndBenchmark.Model;

namespace ZENSANIA.SystemInfoAndBenchmark.Tests;

public class MemoryTest : IBenchmarkTest
{
    #region Properties
    public string Description
    {
        get
        {
            return "Tests memory subsystem performance including allocation speed, bandwidth, and garbage collection efficiency";
        }
    }
    public int ExecutionOrder { get { return 3; } }
    public Guid ID { get { return Guid.Parse("34567890-EF12-3456-7890-ABCDEF123456"); } }
    public string Name { get { return "Memory Performance Test"; } }
    public string ShortName { get { return "Memory"; } }
    /// <summary>
    /// A new list is built on every read. Each sub-test finds its entry with First on the Enum
    /// value, which throws if that value is missing and takes the first match if it appears twice.
    /// </summary>
    public List<TestDescription> SubTests
    {
        get
        {
            return new List<TestDescription>()
            {
                new TestDescription("Memory Allocation Test", (int)MemorySubTests.Memory_AllocationTest, Guid.Parse("45678901-F123-4567-890A-BCDEF1234567")),
                new TestDescription("Memory Bandwidth Test", (int)MemorySubTests.Memory_BandwidthTest, Guid.Parse("56789012-1234-5678-90AB-CDEF12345678")),
                new TestDescription("Garbage Collection Test", (int)MemorySubTests.Memory_GCTest, Guid.Parse("67890123-2345-6789-0ABC-DEF123456789"))
            };
        }
    }
    #endregion

    #region private variables

    /// <summary>
    /// With 100,000 bytes per allocation, this count gives 100,000 × 100,000 = 10^10 bytes,
    /// reported as about 9536.7 MB.
    /// </summary>
    private const int _allocationCount = 100000;
    /// <summary>
    /// This is used only in the reported figures. It matches the bandwidth array length:
    /// 262,144,000 ints × 4 bytes = 1,048,576,000 bytes = exactly 1000 MiB, so the two must change
    /// together.
    /// </summary>
    private const int _bandwidthTestSizeMB = 1000;
    /// <summary>
    /// The list is cleared every 10,000 iterations, so almost all of these 1 KiB arrays become
    /// garbage while the loop is still running.
    /// </summary>
    private const int _gcTestObjects = 1000000;

    #endregion

    #region ExecuteMethods
    /// <summary>
    /// testSettings may be null, and logging is then skipped. The sub-tests share no state except
    /// the parent result.
    /// </summary>
    public TestResult ExecuteTest(TestSettings testSettings)
    {
        var stopwatch = Stopwatch.StartNew();
        var memoryTestResult = new TestResult();
        var onLog = testSettings?.OnLog;
        onLog?.Invoke(new LogEntry(LogEntry.LogType.Info, "Starting Memory Tests"));
        stopwatch.Start();

        MemoryAllocationTest(memoryTestResult, onLog);
        MemoryBandwidthTest(memoryTestResult, onLog);
        GarbageCollectionTest(memoryTestResult, onLog);

        stopwatch.Stop();

        memoryTestResult.OperationName = Name;
        memoryTestResult.Duration = stopwatch.Elapsed;

        return memoryTestResult;
    }
    #endregion

    #region private methods
    private void MemoryAllocationTest(TestResult testResult, Action<LogEntry> onLog)
    {
        var testDescription = this.SubTests.First(x => x.Enum == (int)MemorySubTests.Memory_AllocationTest);
        onLog?.Invoke(new LogEntry(LogEntry.LogType.Info, "Testing memory allocation speed..."));

        var memoryAllocations = new List<byte[]>();
        var stopwatch = Stopwatch.StartNew();

        // Allocate many objects
        for (int i = 0; i < _allocationCount; i++)
        {
            // Allocate 100KB objects, keeping only the latest one reachable
            memoryAllocations.Clear();
            // Clearing before each add keeps at most one array reachable, so the heap does not
            // keep growing. Arrays of 100,000 bytes exceed the 85,000-byte threshold and go to the
            // large object heap.
            memoryAllocations.Add(new byte[100000]);
        }

        stopwatch.Stop();

        // Total bytes are divided by 1024², e.g. 100,000 × 100,000 / 1,048,576 ≈ 9536.7. The long
        // literal keeps the product from overflowing int.
        var allocatedMB = (_allocationCount) * 100000L / (1024.0 * 1024.0);
        var allocationSpeed = _allocationCount / stopwatch.Elapsed.TotalSeconds;

        testResult.TestResults.Add(new TestResult
        {
            ID = testDescription.ID,
            SubTestDescription = testDescription,
            OperationName = $"Memory Allocation ({_allocationCount:N0} x 100KB objects) - {allocationSpeed:N0} allocs/s, {allocatedMB:F1}MB",
            GroupName = Name,
            Duration = stopwatch.Elapsed,
        });

        onLog?.Invoke(new LogEntry(LogEntry.LogType.Info, $"Memory allocation: {allocationSpeed:F0} allocations/sec, {allocatedMB:F1}MB total"));

        // Clean up
        memoryAllocations.Clear();
    }

    private void MemoryBandwidthTest(TestResult testResult, Action<LogEntry> onLog)
    {
        var testDescription = this.SubTests.First(x => x.Enum == (int)MemorySubTests.Memory_BandwidthTest);
        onLog?.Invoke(new LogEntry(LogEntry.LogType.Info, "Testing memory bandwidth..."));

        // Create large arrays for bandwidth test
        int arraySize = 262144000;
        // Each array is about 1000 MiB, so this step needs roughly 2000 MiB of managed memory at
        // the same time.
        var sourceArray = new int[arraySize];
        var destArray = new int[arraySize];

        // Initialize source array
        for (int i = 0; i < arraySize; i++)
        {
            sourceArray[i] = i;
        }

        // Test memory copy bandwidth
        var stopwatch = Stopwatch.StartNew();
        Array.Copy(sourceArray, destArray, arraySize);
        stopwatch.Stop();

        // Each int is 4 bytes, we're copying the array once (read + write = 2x bandwidth)
        var bandwidthMBps = _bandwidthTestSizeMB * 2 / stopwatch.Elapsed.TotalSeconds;

        testResult.TestResults.Add(new TestResult
        {
            ID = testDescription.ID,
            SubTestDescription = testDescription,
            OperationName = $"Memory Bandwidth ({_bandwidthTestSizeMB}MB copy) - {bandwidthMBps:F1} MB/s",
            GroupName = Name,
            Duration = stopwatch.Elapsed,
        });

        onLog?.Invoke(new LogEntry(LogEntry.LogType.Info, $"Memory bandwidth: {bandwidthMBps:F1} MB/s"));

        // Test sequential read bandwidth
        stopwatch.Restart();
        long sum = 0;
        for (int i = 0; i < arraySize; i++)
        {
            sum += sourceArray[i];
        }
        stopwatch.Stop();

        // Only the 1000 MiB read is counted here, e.g. 0.25 s gives 4000 MB/s. This figure is
        // logged but not added to the results.
        var readBandwidthMBps = _bandwidthTestSizeMB / stopwatch.Elapsed.TotalSeconds;
        onLog?.Invoke(new LogEntry(LogEntry.LogType.Info, $"Memory read bandwidth: {readBandwidthMBps:F1} MB/s"));
    }

    private void GarbageCollectionTest(TestResult testResult, Action<LogEntry> onLog)
    {

        var testDescription = this.SubTests.First(x => x.Enum == (int)MemorySubTests.Memory_GCTest);
        onLog?.Invoke(new LogEntry(LogEntry.LogType.Info, "Testing garbage collection efficiency..."));
        // Force GC to get clean state
        GC.Collect();
        // Objects whose finalizers run between the two collections are freed by the second pass,
        // so the baseline is taken after that.
        GC.WaitForPendingFinalizers();
        GC.Collect();

        var startMemory = GC.GetTotalMemory(false);
        // Collection counts are cumulative for the process. The differences logged later cover
        // this step, including collections triggered by the allocation loop.
        var startGen0 = GC.CollectionCount(0);
        var startGen1 = GC.CollectionCount(1);
        var startGen2 = GC.CollectionCount(2);
        var stopwatch = Stopwatch.StartNew();
        // Create many temporary objects
        var objects = new List<object>();
        for (int i = 0; i < _gcTestObjects; i++)
        {
            //Create 1 KB Garbage
            objects.Add(new byte[1024]);

            // This is true at i = 0, 10,000, 20,000 and so on, so the list never holds more than
            // 10,000 arrays (about 10 MB).
            if (i % 10000 == 0)
            {
                // Clear some references to simulate realistic GC pressure
                objects.Clear();
            }
        }

        // The time from this mark to gcStopwatchsStop covers only the forced collections, not the
        // allocation loop.
        var gcStopwatchsStart = stopwatch.Elapsed;

        // Force GC and measure
        GC.Collect();
        GC.WaitForPendingFinalizers();
        GC.Collect();

        var gcStopwatchsStop = stopwatch.Elapsed;
        stopwatch.Stop();

        var endMemory = GC.GetTotalMemory(false);
        var endGen0 = GC.CollectionCount(0);
        var endGen1 = GC.CollectionCount(1);
        var endGen2 = GC.CollectionCount(2);

        var totalTime = gcStopwatchsStop - gcStopwatchsStart;
        // The result is clamped at zero because the end reading can exceed the start, e.g. 50 MiB
        // at start and 12 MiB at end gives 38.0.
        var memoryReclaimed = Math.Max(0,startMemory - endMemory) / 1024.0 / 1024.0;

        // Duration covers the whole step, allocation plus forced collections. The GC-only time and
        // the per-generation counts appear only in the log.
        testResult.TestResults.Add(new TestResult
        {
            ID = testDescription.ID,
            SubTestDescription = testDescription,
            OperationName = $"Garbage Collection Test ({_gcTestObjects:N0} objects)",
            GroupName = Name,
            Duration = stopwatch.Elapsed,
        });

        onLog?.Invoke(new LogEntry(LogEntry.LogType.Info,
                                 $"GC Performance: {totalTime.TotalMilliseconds:F1}ms GC time, {memoryReclaimed:F1}MB reclaimed, " +
                                 $"Gen0: {endGen0 - startGen0}, " +
                                 $"Gen1: {endGen1 - startGen1}, " +
                                 $"Gen2: {endGen2 - startGen2}"));

        objects.Clear();
    }
    #endregion

}
