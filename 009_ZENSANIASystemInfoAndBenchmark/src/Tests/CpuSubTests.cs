namespace ZENSANIA.SystemInfoAndBenchmark.Tests
{
    /// <summary>
    /// Sub-test types for CPU benchmarks
    /// </summary>
    public enum CpuSubTests
    {
        BooleanOperationsTest,
        ListOperationsTest,
        TreestructureOperationsTest
    }
}
