namespace ZENSANIA.SystemInfoAndBenchmark.Tests
{
    /// <summary>
    /// Sub-test types for memory benchmarks
    /// </summary>
    public enum MemorySubTests
    {
        MemoryAllocationTest,
        MemoryBandwidthTest,
        GarbageCollectionTest,
    }
}
