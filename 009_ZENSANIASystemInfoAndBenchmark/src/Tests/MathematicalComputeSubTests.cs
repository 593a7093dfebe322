namespace ZENSANIA.SystemInfoAndBenchmark.Tests
{
    /// <summary>
    /// Sub-test types for mathematical compute benchmarks
    /// </summary>
    public enum MathematicalComputeSubTests
    {
        MatrixOperationsTest,
        FloatingPointOperationsTest,
        IntegerOperationsTest,
    }
}
