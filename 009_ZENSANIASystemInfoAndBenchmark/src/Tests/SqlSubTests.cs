namespace ZENSANIA.SystemInfoAndBenchmark.Tests
{
    /// <summary>
    /// Sub-test types for SQL benchmarks
    /// </summary>
    public enum SqlSubTests
    {
        SmallDataInsert,
        SmallDataRead,
        LargeDataInsert,
        LargeDataRead,
    }
}
