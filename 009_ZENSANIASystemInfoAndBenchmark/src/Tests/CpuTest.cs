/*
 * Measures CPU throughput with three timed workloads: a loop of random-number draws,
 * insert/remove/search on linked lists, and insert/remove/search on sorted sets. Each workload
 * runs once on the calling thread and once split across _threads tasks. ExecuteTest runs them in a
 * fixed order: BooleanTest, ListTest, TreeStructureTest. Each one appends a single-thread child
 * result and then a multi-thread child result to the parent, so the parent ends with six children.
 * Ops/s is always the full iteration count divided by wall-clock seconds. The tasks share only the
 * count fields, which no code here writes, and each task builds its own Random and collections.
 */
using System.Diagnostics;

namespace ZENSANIA.SystemInfoAndBenchmark.Tests
{
    public class CpuTest : ZENSANIA.SystemInfoAndBenchmark.Interface.IBenchmarkTest
    {
        /// <summary>
        /// Loop count for BooleanTest. In the multi-thread phase each task runs 1,000,000,000 / 20
        /// = 50,000,000 iterations.
        /// </summary>
        private long _booleanTests = 1000000000L;
        /// <summary>
        /// Loop count for ListTest. In the multi-thread phase each task runs 200,000 / 20 = 10,000
        /// iterations.
        /// </summary>
        private long _iterationsLinkedList = 200000L;
        /// <summary>
        /// Loop count for TreeStructureTest. In the multi-thread phase each task runs 1,000,000 /
        /// 20 = 50,000 iterations.
        /// </summary>
        private long _treeOperations = 1000000L;
        /// <summary>
        /// Exclusive upper bound for list values. The single thread draws 0 to 9,999, and each task
        /// draws below 10,000 / 20 = 500.
        /// </summary>
        private int _largestNumLinkedList = 10000;
        /// <summary>
        /// Task count for each multi-thread phase and the divisor for per-task work. It must be
        /// nonzero, and integer division drops any remainder. 20 divides every current count
        /// evenly.
        /// </summary>
        private int _threads = 20;
        public string ShortName => "CPU";
        public string Description => "Checks the performance of the CPU in single and multi Thread";
        public int ExecutionOrder => 1;
        public Guid ID => Guid.Parse("343C45A0-F213-4FA8-B81E-6B89441900FC");
        public string Name => "CPU Performance Test";

        /// <summary>
        /// Builds a new list on every get. The sub-test methods pick their entry with First on Enum
        /// 0, 1 or 2, which throws InvalidOperationException if no entry has that Enum.
        /// </summary>
        public List<DataTransfer.DTO.Benchmark.TestDescription> SubTests
        {
            get
            {
                return new()
                {
                    new DataTransfer.DTO.Benchmark.TestDescription("Boolean Operation Test", 0, Guid.Parse("98D906B8-A367-4117-8775-9AEB63F61F90")),
                    new DataTransfer.DTO.Benchmark.TestDescription("List Operation Test", 1, Guid.Parse("2B0C02A6-8F87-458D-AF71-D9A6BB2BA618")),
                    new DataTransfer.DTO.Benchmark.TestDescription("Tree Structure Operation Test", 2, Guid.Parse("41149B06-2D2C-4F93-9BA7-8F667FD1B56F"))
                };
            }
        }

        /// <summary>
        /// Reads testSettings.OnLog without checking testSettings, so a null settings object throws
        /// here. A null OnLog only disables logging.
        /// </summary>
        public DataTransfer.DTO.Benchmark.TestResult ExecuteTest(ZENSANIA.SystemInfoAndBenchmark.Model.TestSettings testSettings)
        {
            var overallStopwatch = Stopwatch.StartNew();
            var _testResults = new DataTransfer.DTO.Benchmark.TestResult();

            var log = testSettings.OnLog;
            log?.Invoke(new DataTransfer.DTO.Common.LogEntry(DataTransfer.DTO.Common.LogEntry.LogType.Debug, "Starting CPU Tests"));

            overallStopwatch.Start();
            BooleanTest(_testResults, log);
            ListTest(_testResults, log);
            TreeStructureTest(_testResults, log);
            overallStopwatch.Stop();

            _testResults.OperationName = Name;
            // The overall Duration includes logging, task startup and result building in all three
            // sub-tests, not only the measured loops.
            _testResults.Duration = overallStopwatch.Elapsed;
 
            return _testResults;
        }

        private void ListTest(DataTransfer.DTO.Benchmark.TestResult testResult, Action<DataTransfer.DTO.Common.LogEntry>? log)
        {
            // Both the single-thread and multi-thread child results carry this entry's ID.
            var testDesc = SubTests.First(x => x.Enum == 1);
            var _stopwatch = Stopwatch.StartNew();
            var rnd = new Random();
            _stopwatch.Reset();
            _stopwatch.Start();

            var linkedList = new LinkedList<int>();
            // Both lists receive the same operation and value, so each counted iteration does the
            // work twice.
            var sortedSet = new LinkedList<int>();

            // Single Thread LinkedList Tests
            if (log != null)
                log(new DataTransfer.DTO.Common.LogEntry(DataTransfer.DTO.Common.LogEntry.LogType.Debug, "Starting List Operations Test in Single Thread"));
            // Next(0, 3) yields 0, 1 or 2, so every draw reaches a case. Remove and Contains on
            // LinkedList scan from the head, so each call's cost grows with the list's length.
            for (var _ = 0L; _ < _iterationsLinkedList; _++)
            {
                var operation = rnd.Next(0, 3);
                switch (operation)
                {
                    case 0:
                        {
                            var number = rnd.Next(_largestNumLinkedList);
                            linkedList.AddLast(number);
                            sortedSet.AddLast(number);
                        }
                        break;

                    case 1:
                        {
                            var number = rnd.Next(_largestNumLinkedList);
                            // Remove deletes only the first node holding the value, and returns
                            // false and changes nothing if the value is absent.
                            linkedList.Remove(number);
                            sortedSet.Remove(number);
                        }
                        break;

                    case 2:
                        {
                            var number = rnd.Next(_largestNumLinkedList);
                            linkedList.Contains(number);
                            sortedSet.Contains(number);
                        }
                        break;
                }
            }

            _stopwatch.Stop();
            // For example, 200,000 iterations in 0.5 s gives 400,000 ops/s.
            var operationsPerSecondSingle = _iterationsLinkedList / _stopwatch.Elapsed.TotalSeconds;
            testResult.TestResults.Add(new DataTransfer.DTO.Benchmark.TestResult
            {
                ID = testDesc.ID,
                SubTestDescription = testDesc,
                OperationName = $"{_iterationsLinkedList:N0} List Operations Single Thread - {operationsPerSecondSingle:N0} ops/s",
                GroupName = Name,
                Duration = _stopwatch.Elapsed
            });

            // Multi Thread LinkedList Tests
            _stopwatch.Reset();
            _stopwatch.Start();
            var list = new List<Task>();
            if (log != null)
                log(new DataTransfer.DTO.Common.LogEntry(DataTransfer.DTO.Common.LogEntry.LogType.Debug, "Starting List Operations Test in Multi Thread"));
            for (var x = 0; x < _threads; x++)
            {
                // Each task owns its Random and lists, so no locking is needed. The timed span
                // also covers task scheduling.
                list.Add(Task.Factory.StartNew(() =>
                {
                    {
                        var randomT = new Random();
                        var linkedListT = new LinkedList<int>();
                        var sortedSetT = new LinkedList<int>();

                        for (var _ = 0L; _ < _iterationsLinkedList / _threads; _++)
                        {
                            var operation = randomT.Next(0, 3);
                            switch (operation)
                            {
                                case 0:
                                    {
                                        // Values are drawn from 0 to 499 only, a narrower range
                                        // than the single-thread phase.
                                        var number = randomT.Next(_largestNumLinkedList / _threads);
                                        linkedListT.AddLast(number);
                                        sortedSetT.AddLast(number);
                                    }
                                    break;

                                case 1:
                                    {
                                        var number = randomT.Next(_largestNumLinkedList / _threads);
                                        linkedListT.Remove(number);
                                        sortedSetT.Remove(number);
                                    }
                                    break;

                                case 2:
                                    {
                                        var number = randomT.Next(_largestNumLinkedList / _threads);
                                        linkedListT.Contains(number);
                                        sortedSetT.Contains(number);
                                    }
                                    break;
                            }
                        }
                    }
                }));
            }

            // Blocks until every task finishes. An exception thrown inside a task is rethrown here
            // as an AggregateException.
            Task.WaitAll([.. list]);
            _stopwatch.Stop();
            // Divides the full 200,000, not a per-task count, by the parallel wall time, which
            // makes this rate comparable with the single-thread one.
            var operationsPerSecondMulti = _iterationsLinkedList / _stopwatch.Elapsed.TotalSeconds;
            testResult.TestResults.Add(new DataTransfer.DTO.Benchmark.TestResult
            {
                ID = testDesc.ID,
                SubTestDescription = testDesc,
                OperationName = $"{_iterationsLinkedList:N0} List Operations Multi Thread - {operationsPerSecondMulti:N0} ops/s",
                GroupName = Name,
                Duration = _stopwatch.Elapsed
            });
        }

        /// <summary>
        /// Each iteration makes two Random.Next calls and discards the values. This runs first on
        /// this thread, then across _threads tasks.
        /// </summary>
        private void BooleanTest(DataTransfer.DTO.Benchmark.TestResult testResult, Action<DataTransfer.DTO.Common.LogEntry>? log)
        {
            var testDesc = SubTests.First(x => x.Enum == 0);
            if (log != null)
                log(new DataTransfer.DTO.Common.LogEntry(DataTransfer.DTO.Common.LogEntry.LogType.Debug, "Starting Bool Operations Test in Single Thread"));
            var _stopwatch = Stopwatch.StartNew();
            _stopwatch.Start();
            var rnd = new Random();

            for (var _ = 0L; _ < _booleanTests; _++)
            {
                var number1 = rnd.Next();
                var number2 = rnd.Next();
            }

            _stopwatch.Stop();
            // For example, 1,000,000,000 iterations in 4 s gives 250,000,000 ops/s.
            var operationsPerSecondSingle = _booleanTests / _stopwatch.Elapsed.TotalSeconds;
            testResult.TestResults.Add(new DataTransfer.DTO.Benchmark.TestResult
            {
                ID = testDesc.ID,
                SubTestDescription = testDesc,
                OperationName = $"{_booleanTests:N0} Boolean Operations Single Thread - {operationsPerSecondSingle:N0} ops/s",
                GroupName = Name,
                Duration = _stopwatch.Elapsed
            });

            // Reset clears the single-thread time so the multi-thread Duration starts from zero.
            _stopwatch.Reset();
            _stopwatch.Start();
            var list = new List<Task>();
            if (log != null)
                log(new DataTransfer.DTO.Common.LogEntry(DataTransfer.DTO.Common.LogEntry.LogType.Debug, "Starting Bool Operations Test in Multi Thread"));
            for (var x = 0; x < _threads; x++)
            {
                list.Add(Task.Factory.StartNew(() =>
                {
                    // A per-task Random keeps threads from sharing one instance.
                    var randomT = new Random();
                    var iterations = _booleanTests / _threads;

                    for (var i = 0L; i < iterations; i++)
                    {
                        var localNumber1 = randomT.Next();
                        var localNumber2 = randomT.Next();
                    }
                }));
            }

            Task.WaitAll([.. list]);
            _stopwatch.Stop();
            // The full 1,000,000,000 is divided by the parallel wall time, matching the work that
            // 20 tasks of 50,000,000 iterations complete.
            var operationsPerSecondMulti = _booleanTests / _stopwatch.Elapsed.TotalSeconds;
            testResult.TestResults.Add(new DataTransfer.DTO.Benchmark.TestResult
            {
                ID = testDesc.ID,
                SubTestDescription = testDesc,
                OperationName = $"{_booleanTests:N0} Boolean Operations Multi Thread - {operationsPerSecondMulti:N0} ops/s",
                GroupName = Name,
                Duration = _stopwatch.Elapsed
            });
        }

        /// <summary>
        /// Follows the same single-thread then multi-thread pattern as ListTest, but with two
        /// SortedSet&lt;string&gt; holding decimal strings from Random.Next. Add, Remove and
        /// Contains on these sets search a balanced tree rather than scanning.
        /// </summary>
        private void TreeStructureTest(DataTransfer.DTO.Benchmark.TestResult testResult, Action<DataTransfer.DTO.Common.LogEntry>? log)
        {
            var testDesc = SubTests.First(x => x.Enum == 2);
            var _stopwatch = Stopwatch.StartNew();
            _stopwatch.Start();
            var rnd = new Random();

            var sortedSet = new SortedSet<string>();
            var linkedList = new SortedSet<string>();

            // Single Thread Tree Structure Tests
            if (log != null)
                log(new DataTransfer.DTO.Common.LogEntry(DataTransfer.DTO.Common.LogEntry.LogType.Debug, "Starting Tree Structure Operations Test in Single Thread"));
            for (var _ = 0L; _ < _treeOperations; _++)
            {
                var operation = rnd.Next(0, 3);
                switch (operation)
                {
                    case 0:
                        {
                            var number = rnd.Next().ToString();

                            // SortedSet.Add ignores a value that is already present, so the sets
                            // hold distinct strings only.
                            sortedSet.Add(rnd.Next().ToString());
                            linkedList.Add(rnd.Next().ToString());
                        }
                        break;

                    case 1:
                        {
                            // Remove and Contains draw from the whole non-negative int range, so
                            // they rarely find a stored string. Remove on an absent value returns
                            // false and changes nothing.
                            var number = rnd.Next().ToString();
                            sortedSet.Remove(number);
                            linkedList.Remove(number);
                        }
                        break;

                    case 2:
                        {
                            var number = rnd.Next().ToString();
                            sortedSet.Contains(number);
                            linkedList.Contains(number);
                        }
                        break;
                }
            }

            // The stopwatch is still running when these references are cleared.
            linkedList = null;
            sortedSet = null;

            _stopwatch.Stop();
            var operationsPerSecondSingle = _treeOperations / _stopwatch.Elapsed.TotalSeconds;
            testResult.TestResults.Add(new DataTransfer.DTO.Benchmark.TestResult
            {
                ID = testDesc.ID,
                SubTestDescription = testDesc,
                OperationName = $"{_treeOperations:N0} Tree Structure Operations Single Thread - {operationsPerSecondSingle:N0} ops/s",
                GroupName = Name,
                Duration = _stopwatch.Elapsed
            });

            // Multi Thread Tree Structure Tests
            _stopwatch.Reset();
            _stopwatch.Start();
            var list = new List<Task>();
            if (log != null)
                log(new DataTransfer.DTO.Common.LogEntry(DataTransfer.DTO.Common.LogEntry.LogType.Debug, "Starting Tree Structure Operations Test in Multi Thread"));
            for (var x = 0; x < _threads; x++)
            {
                list.Add(Task.Factory.StartNew(() =>
                {
                    {
                        var randomT = new Random();

                        var sortedSetT = new SortedSet<string>();
                        var linkedListT = new SortedSet<string>();

                        // 1,000,000 / 20 = 50,000 iterations per task, each with its own pair of
                        // sets.
                        for (var _ = 0L; _ < _treeOperations / _threads; _++)
                        {
                            var operation = randomT.Next(0, 3);
                            switch (operation)
                            {
                                case 0:
                                    {
                                        var number = randomT.Next().ToString();

                                        sortedSetT.Add(randomT.Next().ToString());
                                        linkedListT.Add(randomT.Next().ToString());
                                    }
                                    break;

                                case 1:
                                    {
                                        var number = randomT.Next().ToString();
                                        linkedListT.Remove(number);
                                        sortedSetT.Remove(number);
                                    }
                                    break;

                                case 2:
                                    {
                                        var number = randomT.Next().ToString();
                                        linkedListT.Contains(number);
                                        sortedSetT.Contains(number);
                                    }
                                    break;
                            }
                        }

                        linkedListT = null;
                        sortedSetT = null;
                    }
                }));
            }

            Task.WaitAll([.. list]);
            _stopwatch.Stop();
            // Runs after Stop, so this collection is outside the measured multi-thread time.
            GC.Collect();
            // For example, 1,000,000 operations in 2 s gives 500,000 ops/s.
            var operationsPerSecondMulti = _treeOperations / _stopwatch.Elapsed.TotalSeconds;
            testResult.TestResults.Add(new DataTransfer.DTO.Benchmark.TestResult
            {
                ID = testDesc.ID,
                SubTestDescription = testDesc,
                OperationName = $"{_treeOperations:N0} Tree Structure Operations Multi Thread - {operationsPerSecondMulti:N0} ops/s",
                GroupName = Name,
                Duration = _stopwatch.Elapsed
            });
        }
    }
}
