namespace ZENSANIA.SystemInfoAndBenchmark.Tests
{
    /// <summary>
    /// Sub-test types for SQL benchmarks
    /// </summary>
    public enum SqlSubTests
    {
        Insert_Small,
        Read_Small,
        Insert_Large,
        Read_Large,
    }
}
