/*
 * Holds the overall OperationResult of a benchmark run and its list of TestResult entries, both
 * created empty when constructed.
 */
namespace ZENSANIA.DataTransfer.DTO.Benchmark
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using ZENSANIA.DataTransfer.DTO.Common;

    [Serializable]
    [DataContract(Namespace = "BenchmarkResult")]
    public class BenchmarkResult
    {
        /// <summary>
        /// Order values 10 and 20 put OperationResult before TestResult when serialized.
        /// </summary>
        [DataMember(Order = 10)]
        public OperationResult OperationResult { get; set; } = new OperationResult();

        [DataMember(Order = 20)]
        public List<TestResult> TestResult { get; set; } = new List<TestResult>();
    }
}
