namespace ZENSANIA.SystemInfoAndBenchmark.Tests
{
    /// <summary>
    /// Sub-test types for Cryptography benchmarks
    /// </summary>
    public enum CryptographySubTests
    {
        AesEncryptionTest,
        HashComputationTest,
        RsaOperationsTest
    }
}
