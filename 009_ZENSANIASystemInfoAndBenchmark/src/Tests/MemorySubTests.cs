namespace ZENSANIA.SystemInfoAndBenchmark.Tests
{
    /// <summary>
    /// Sub-test types for memory benchmarks
    /// </summary>
    public enum MemorySubTests
    {
        Memory_AllocationTest,
        Memory_BandwidthTest,
        Memory_GCTest,
    }
}
