namespace ZENSANIA.SystemInfoAndBenchmark.Tests
{
    /// <summary>
    /// Sub-test types for compression and decompression benchmarks
    /// </summary>
    public enum CompressionSubTests
    {
        GzipCompressionTest,
        DeflateCompressionTest,
        BrotliCompressionTest,
    }
}
