namespace ZENSANIA.SystemInfoAndBenchmark.Tests
{
    /// <summary>
    /// Sub-test types for disc/file system benchmarks
    /// </summary>
    public enum DiscSubTests
    {
        LargeFileWrite,
        LargeFileRead,
        SmallFileWrite,
        SmallFileRead
    }
}
