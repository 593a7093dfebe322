using ZENSANIA.DataTransfer.DTO.Benchmark;
using ZENSANIA.SystemInfoAndBenchmark.Model;

namespace ZENSANIA.SystemInfoAndBenchmark.Interface
{
    /// <summary>
    /// Common interface for all benchmark test implementations
    /// Each test category should implement this interface for consistent handling
    /// </summary>
    public interface IBenchmarkTest
    {
        /// <summary>
        /// Longer text describing what the test measures.
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Sort key for running categories; the resource test uses 6.
        /// </summary>
        int ExecutionOrder { get; }

        /// <summary>
        /// Unique identifier for the test
        /// </summary>
        Guid ID { get; }

        /// <summary>
        /// Display name for the test
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Short name for the test e.g. for CLI
        /// </summary>
        string ShortName { get; }

        /// <summary>
        /// Sub-tests reported as child results; each entry's enum value must be unique within the
        /// category.
        /// </summary>
        List<TestDescription> SubTests { get; }

        /// <summary>
        /// Execute the benchmark test for this specific type
        /// </summary>
        TestResult ExecuteTest(TestSettings testSettings);
    }
}
