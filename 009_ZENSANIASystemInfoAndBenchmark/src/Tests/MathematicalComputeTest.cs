/*
 * Times three CPU workloads in sequence. The first multiplies two 500x500 matrices on one thread
 * and then in parallel, the second runs mixed floating-point arithmetic followed by transcendental
 * functions, and the third runs integer arithmetic followed by counting primes up to one million.
 * Each workload adds one sub-result with an ops/s rate and elapsed time to the shared TestResult.
 * The transcendental and prime timings are only written to the log. ExecuteTest runs the three in
 * fixed order and records the total duration.
 */
using ZENSANIA.DataTransfer.DTO.Benchmark;
using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.SystemInfoAndBenchmark.Interface;
using ZENSANIA.SystemInfoAndBenchmark.Model;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace ZENSANIA.SystemInfoAndBenchmark.Tests;

/// <summary>
/// Benchmark test for mathematical computations including matrix operations, floating point arithmetic, and integer calculations
/// </summary>
public class MathematicalComputeTest : IBenchmarkTest
{
    // Matrix operations constants
    private const int _matrixSize = 500; // Standard matrix size for performance comparison

    // Floating point operations constants
    private const int _floatingPointOperations = 100000000; // 100M operations to get meaningful results

    // Integer operations constants
    private const int _integerOperations = 1000000000; // 1B operations for integer arithmetic

    public string Description => "Tests mathematical compute performance including matrix operations, floating point arithmetic, and integer calculations";

    public int ExecutionOrder => 7;

    public Guid ID => Guid.Parse("90123456-ABCD-EF12-3456-7890ABCDEF12");

    public string Name => "Mathematical Compute Performance Test";

    public string ShortName => "Math";

    /// <summary>
    /// Each workload method looks up its entry by Enum value 0, 1 or 2.
    /// </summary>
    public List<TestDescription> SubTests => new()
    {
        new TestDescription("Matrix Operations Test", 0, Guid.Parse("01234567-BCDE-F123-4567-890ABCDEF123")),
        new TestDescription("Floating Point Operations Test", 1, Guid.Parse("12345678-CDEF-1234-5678-90ABCDEF1234")),
        new TestDescription("Integer Operations Test", 2, Guid.Parse("23456789-DEF1-2345-6789-0ABCDEF12345"))
    };

    public TestResult ExecuteTest(TestSettings testSettings)
    {
        var stopwatch = Stopwatch.StartNew();
        var testResult = new TestResult();

        // The null-conditional lets the test run with null settings, in which case log is null and
        // every log call is skipped.
        var log = testSettings?.OnLog;
        log?.Invoke(new LogEntry(LogEntry.LogType.Information, "Starting Mathematical Compute Tests"));
        stopwatch.Start();

        MatrixOperationsTestImplementation(testResult, log);
        FloatingPointOperationsTestImplementation(testResult, log);
        IntegerOperationsTestImplementation(testResult, log);

        stopwatch.Stop();
        testResult.OperationName = Name;
        testResult.Duration = stopwatch.Elapsed;

        return testResult;
    }

    private void MatrixOperationsTestImplementation(TestResult testResult, Action<LogEntry>? log)
    {
        var desc = SubTests.First(x => x.Enum == 0);
        log?.Invoke(new LogEntry(LogEntry.LogType.Information, "Testing matrix operations performance..."));

        // Generate test matrices
        var matrixA = GenerateRandomMatrix(_matrixSize, _matrixSize);
        // GenerateRandomMatrix seeds its generator with 42 on each call, so matrixA and matrixB
        // hold identical values.
        var matrixB = GenerateRandomMatrix(_matrixSize, _matrixSize);

        // Single-threaded matrix multiplication
        var watch = Stopwatch.StartNew();
        MultiplyMatrices(matrixA, matrixB);
        watch.Stop();
        var singleThreadTime = watch.Elapsed;

        // Multi-threaded matrix multiplication
        watch.Restart();
        MultiplyMatricesParallel(matrixA, matrixB);
        watch.Stop();
        var multiThreadTime = watch.Elapsed;

        // Multiply and add per inner iteration
        var totalOperations = 2L * _matrixSize * _matrixSize * _matrixSize;
        double singleThreadOpsPerSec = totalOperations / singleThreadTime.TotalSeconds;
        double multiThreadOpsPerSec = totalOperations / multiThreadTime.TotalSeconds;
        // This is the ratio of single-threaded to parallel time, so 2,000 ms against 500 ms
        // reports 4.00x.
        double speedup = singleThreadTime.TotalMilliseconds / multiThreadTime.TotalMilliseconds;

        // The stored rate is the parallel one and Duration covers both runs; the single-threaded
        // rate appears only in the log.
        testResult.TestResults.Add(new()
        {
            ID = desc.ID,
            SubTestDescription = desc,
            OperationName = $"Matrix Multiplication ({_matrixSize}x{_matrixSize}) - {multiThreadOpsPerSec:E2} ops/s, {speedup:F2}x speedup",
            GroupName = Name,
            Duration = singleThreadTime.Add(multiThreadTime)
        });

        log?.Invoke(new LogEntry(LogEntry.LogType.Information, 
            $"Matrix {_matrixSize}x{_matrixSize}: Single={singleThreadOpsPerSec:E2} ops/s, " +
            $"Multi={multiThreadOpsPerSec:E2} ops/s, Speedup={speedup:F2}x"));
    }

    private void FloatingPointOperationsTestImplementation(TestResult testResult, Action<LogEntry>? log)
    {
        var desc = SubTests.First(x => x.Enum == 1);
        log?.Invoke(new LogEntry(LogEntry.LogType.Information, "Testing floating point operations performance..."));

        var random = new Random(42); // Fixed seed for reproducible results
        var watch = Stopwatch.StartNew();

        double result = 0.0;
        for (int i = 0; i < _floatingPointOperations; i++)
        {
            // Mix of different floating point operations
            double a = random.NextDouble() * 1000.0;
            double b = random.NextDouble() * 1000.0;
            
            // Basic arithmetic
            result += a * b;
            // Both operands lie in [0, 1000), so adding 0.001 keeps the divisor above zero.
            result -= a / (b + 0.001);
            
            // Square root and trigonometric functions
            result += Math.Sqrt(a);
            result += Math.Sin(b);
        }

        watch.Stop();

        // Calculate operations per second (4 operations per iteration)
        double totalOps = _floatingPointOperations * 4;
        // totalOps is evaluated in int (100,000,000 × 4 = 400,000,000, below int.MaxValue) and
        // then converted to double.
        double opsPerSec = totalOps / watch.Elapsed.TotalSeconds;

        testResult.TestResults.Add(new()
        {
            ID = desc.ID,
            SubTestDescription = desc,
            OperationName = $"Floating Point Operations ({_floatingPointOperations:N0} iterations) - {opsPerSec:E2} ops/s",
            GroupName = Name,
            Duration = watch.Elapsed
        });

        log?.Invoke(new LogEntry(LogEntry.LogType.Information, 
            $"Floating Point: {opsPerSec:E2} ops/s (result: {result:E2})"));

        // Additional floating point test with different operations
        watch.Restart();
        // The random generator continues from where the first loop left it instead of being
        // reseeded.
        result = 0.0;
        
        for (int i = 0; i < 10000000; i++) // 10M iterations
        {
            // x lies in [0, 2π), so x/4 stays below π/2, where Tan is finite, and Log's argument
            // is at least 1.
            double x = random.NextDouble() * 2.0 * Math.PI;
            
            // More complex mathematical operations
            result += Math.Sin(x);
            result += Math.Cos(x);
            result += Math.Tan(x / 4.0);
            result += Math.Log(Math.Abs(x) + 1.0);
            result += Math.Exp(x / 10.0);
        }

        watch.Stop();
        // There are five function calls per iteration over 10,000,000 iterations, and this rate
        // goes only to the log, not into TestResults.
        double complexOpsPerSec = (10000000.0 * 5) / watch.Elapsed.TotalSeconds;

        log?.Invoke(new LogEntry(LogEntry.LogType.Information, 
            $"Transcendental Functions: {complexOpsPerSec:E2} ops/s"));
    }

    private void IntegerOperationsTestImplementation(TestResult testResult, Action<LogEntry>? log)
    {
        var desc = SubTests.First(x => x.Enum == 2);
        log?.Invoke(new LogEntry(LogEntry.LogType.Information, "Testing integer operations performance..."));

        // Seed 42 gives the same operand sequence on every run.
        var random = new Random(42);
        var watch = Stopwatch.StartNew();

        long result = 0;
        for (int i = 0; i < _integerOperations; i++)
        {
            // Next excludes its upper bound, so a is 1 to 9,999 and b is 1 to 999. Because b is at
            // least 1, the division and modulo never divide by zero, and a*b is at most 9,989,001,
            // which fits in int.
            int a = random.Next(1, 10000);
            int b = random.Next(1, 1000);
            
            // Basic integer operations
            result += a * b;
            result -= a / b;
            result += a % b;
            result ^= (a & b); // Bitwise operations
        }

        watch.Stop();

        // Calculate operations per second (4 operations per iteration)
        double totalOps = (double)_integerOperations * 4;
        // The cast to double comes before multiplying because 1,000,000,000 × 4 would exceed
        // int.MaxValue (2,147,483,647) in int arithmetic.
        double opsPerSec = totalOps / watch.Elapsed.TotalSeconds;

        testResult.TestResults.Add(new()
        {
            ID = desc.ID,
            SubTestDescription = desc,
            OperationName = $"Integer Operations ({_integerOperations:N0} iterations) - {opsPerSec:E2} ops/s",
            GroupName = Name,
            Duration = watch.Elapsed
        });

        log?.Invoke(new LogEntry(LogEntry.LogType.Information, 
            $"Integer Operations: {opsPerSec:E2} ops/s (result: {result})"));

        // Prime number calculation test (CPU intensive)
        watch.Restart();
        
        // This checks every integer from 2 to 1,000,000 by trial division; there are 78,498 primes
        // in that range.
        var primeCount = CountPrimesInRange(1, 1000000); // Count primes up to 1M
        
        watch.Stop();
        // The rate counts numbers examined, not primes found: all 1,000,000 values in the range
        // divided by elapsed seconds.
        double primesPerSec = 1000000.0 / watch.Elapsed.TotalSeconds;

        log?.Invoke(new LogEntry(LogEntry.LogType.Information, 
            $"Prime Calculation: {primesPerSec:F0} numbers/s, found {primeCount} primes"));
    }

    /// <summary>
    /// Returns a rows × cols matrix of values in [0, 100); the fixed seed makes every call with the
    /// same size return the same matrix.
    /// </summary>
    private double[,] GenerateRandomMatrix(int rows, int cols)
    {
        var matrix = new double[rows, cols];
        var random = new Random(42);
        
        for (int i = 0; i < rows; i++)
        {
            for (int j = 0; j < cols; j++)
            {
                matrix[i, j] = random.NextDouble() * 100.0;
            }
        }
        
        return matrix;
    }

    /// <summary>
    /// In the triple loop, result[i,j] accumulates a[i,k]·b[k,j] over k, so a's column count must
    /// equal b's row count; at size 500 this is 125,000,000 inner steps.
    /// </summary>
    private double[,] MultiplyMatrices(double[,] a, double[,] b)
    {
        int rows = a.GetLength(0);
        int cols = a.GetLength(1);
        int bCols = b.GetLength(1);
        
        var result = new double[rows, bCols];
        
        for (int i = 0; i < rows; i++)
        {
            for (int j = 0; j < bCols; j++)
            {
                for (int k = 0; k < cols; k++)
                {
                    result[i, j] += a[i, k] * b[k, j];
                }
            }
        }
        
        return result;
    }

    private double[,] MultiplyMatricesParallel(double[,] a, double[,] b)
    {
        int rows = a.GetLength(0);
        int aCols = a.GetLength(1);
        int bCols = b.GetLength(1);
        
        var result = new double[rows, bCols];
        
        // Each parallel iteration owns row i of result, so no two threads write the same element
        // and no locking is needed.
        Parallel.For(0, rows, i =>
        {
            for (int j = 0; j < bCols; j++)
            {
                for (int k = 0; k < aCols; k++)
                {
                    result[i, j] += a[i, k] * b[k, j];
                }
            }
        });
        
        return result;
    }

    private int CountPrimesInRange(int start, int end)
    {
        int count = 0;
        // Math.Max skips 0 and 1 when the range starts below 2, and end is inclusive.
        for (int i = Math.Max(2, start); i <= end; i++)
        {
            if (IsPrime(i))
                count++;
        }
        return count;
    }

    private bool IsPrime(int number)
    {
        // Values below 2 are not prime and 2 is the only even prime, so the loop below only sees
        // odd numbers of 3 or more.
        if (number < 2) return false;
        if (number == 2) return true;
        if (number % 2 == 0) return false;
        
        // Only odd divisors up to the square root are tried; for 91 (root about 9.54) the loop
        // tests 3 and 5, then finds 7 divides it.
        for (int i = 3; i <= Math.Sqrt(number); i += 2)
        {
            if (number % i == 0) return false;
        }
        
        return true;
    }
}
