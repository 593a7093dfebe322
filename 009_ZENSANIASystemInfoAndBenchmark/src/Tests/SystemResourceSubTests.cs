namespace ZENSANIA.SystemInfoAndBenchmark.Tests
{
    /// <summary>
    /// Sub-test types for system resource monitoring benchmarks
    /// </summary>
    public enum SystemResourceSubTests
    {
        CpuMonitoringTest,
        MemoryMonitoringTest,
        SystemLoadTest,
    }
}
