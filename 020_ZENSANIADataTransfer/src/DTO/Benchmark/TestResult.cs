/*
 * Records one timed benchmark operation with its outcome, an optional sub-test description and
 * nested child results, forming a tree.
 */
namespace ZENSANIA.DataTransfer.DTO.Benchmark
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using ZENSANIA.DataTransfer.DTO.Common;

    [Serializable]
    [DataContract(Namespace = "TestResult")]
    public class TestResult
    {
        [DataMember]
        public TimeSpan Duration { get; set; }

        [DataMember]
        public string GroupName { get; set; }

        [DataMember]
        public Guid ID { get; set; }

        [DataMember]
        public string OperationName { get; set; }
        
        [DataMember]
        public OperationResult OperationResult { get; set; } = new OperationResult();

        [DataMember]
        public TestDescription SubTestDescription { get; set; }

        [DataMember]
        public List<TestResult> TestResults { get; set; } = new List<TestResult>();

        /// <summary>
        /// Renders group, operation and duration in the general short format, then appends each
        /// direct child's own ToString after a newline and " - ". Grandchild lines come through
        /// that recursion with the same " - " prefix and no extra indentation, so depth is not
        /// visible in the text.
        /// </summary>
        public override string ToString()
        {
            var child = $"{this.GroupName} - {this.OperationName} - {this.Duration:g}";
            if (this.TestResults.Any())
            {
                this.TestResults.ForEach(x => child += $"\n - {x}");
            }

            return child;
        }
    }
}
