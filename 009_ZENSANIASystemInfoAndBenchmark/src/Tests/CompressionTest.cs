/*
 * Benchmarks the .NET GZip, Deflate and Brotli compressors by compressing and decompressing the
 * same generated buffer several times for each algorithm. ExecuteTest calls the three
 * implementations in a fixed order. Each one regenerates the buffer, times its own loop and
 * appends one sub-result to the shared TestResult passed in. The outer result gets the test name
 * and the time of all three runs together. Throughput and ratio are reported only as text, in each
 * sub-result's OperationName and in the log.
 */
using ZENSANIA.DataTransfer.DTO.Benchmark;
using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.SystemInfoAndBenchmark.Interface;
using ZENSANIA.SystemInfoAndBenchmark.Model;
using System.Diagnostics;
using System.IO.Compression;
using static ZENSANIA.DataTransfer.DTO.Common.LogEntry;



namespace ZENSANIA.SystemInfoAndBenchmark.Tests
{
    /// <summary>
    /// Test for data compression performance including GZip, Deflate, and Brotli algorithms.
    /// Measures compression ratios and processing speed.
    /// </summary>
    public class CompressionTest : IBenchmarkTest
    {
        /// <summary>
        /// Buffer size in mebibytes: 100 * 1024 * 1024 = 104,857,600 bytes. The same value feeds
        /// both the array length and the MB/s figure.
        /// </summary>
        private const int _testDataSizeMB = 100;
        /// <summary>
        /// Each algorithm compresses and decompresses the whole buffer this many times inside one
        /// timed loop.
        /// </summary>
        private const int _compressionIterations = 10;
        
        public string Description => 
            "Tests data compression efficiency and performance with various algorithms including GZip, Deflate, and Brotli";

        /// <summary>
        /// BenchmarkHelper runs tests in ascending order of this value and keys them by it, so it
        /// has to differ from the values of the other tests.
        /// </summary>
        public int ExecutionOrder => 5;

        /// <summary>
        /// Checked against ExecutionSelection.SelectedTests when a run is filtered by ID.
        /// </summary>
        public Guid ID => Guid.Parse("E1F2A3B4-5C6D-7E8F-90AB-CDEF12345678");

        public string Name => "Compression Performance Test";

        public string ShortName => "Compression";

        /// <summary>
        /// Builds a new list on every access; each implementation picks its own entry by Enum value
        /// 0, 1 or 2.
        /// </summary>
        public List<TestDescription> SubTests =>
            new List<TestDescription>
            {
                new TestDescription("GZip Compression Test", 0, Guid.Parse("F2A3B4C5-6D7E-8F90-ABCD-EF1234567890")),
                new TestDescription("Deflate Compression Test", 1, Guid.Parse("A3B4C5D6-7E8F-90AB-CDEF-123456789012")),
                new TestDescription("Brotli Compression Test", 2, Guid.Parse("B4C5D6E7-8F90-ABCD-EF12-345678901234"))
            };

        public TestResult ExecuteTest(TestSettings testSettings)
        {
            // Covers all three sub-tests including their three buffer generations, so Duration is
            // larger than the sum of the sub-test durations.
            var watch = Stopwatch.StartNew();
            TestResult testResult = new TestResult();

            // Null settings or a null OnLog callback simply turn logging off.
            var _log = testSettings?.OnLog;

            _log?.Invoke(new LogEntry(LogType.Information, "Starting Compression Tests"));
            watch.Start();

            // Each call adds one entry to testResult.TestResults. An exception in one call skips
            // the later calls and reaches BenchmarkHelper, which records the whole test as failed.
            GzipCompressionTestImplementation(testResult, _log);
            DeflateCompressionTestImplementation(testResult, _log);
            BrotliCompressionTestImplementation(testResult, _log);
            
            watch.Stop();
            testResult.OperationName = Name;
            testResult.Duration = watch.Elapsed;

            return testResult;
        }

        /// <summary>
        /// With the fixed seed every call yields the same bytes, so all three algorithms compress
        /// identical input.
        /// </summary>
        private byte[] GenerateTestData()
        {
            // Generate semi-random data with some patterns for realistic compression test
            var random = new Random(42); // Fixed seed for reproducible results
            var data = new byte[_testDataSizeMB * 1024 * 1024];
            
            for (int i = 0; i < data.Length; i++)
            {
                // Create some patterns to make compression more realistic
                if (i % 10 == 0)
                {
                    // Every tenth byte (index 0, 10, 20, ...) is drawn from 0 to 4, while the
                    // other nine take the full 0 to 255 range, so the buffer is mostly random with
                    // little redundancy.
                    data[i] = (byte)random.Next(0, 5); // Low entropy sections
                }
                else
                {
                    data[i] = (byte)random.Next(0, 256); // High entropy sections
                }
            }
            
            return data;
        }

        private void GzipCompressionTestImplementation(TestResult testResult, Action<LogEntry>? log)
        {
            var subTestDescription = SubTests.First(x => x.Enum == 0);
            
            log?.Invoke(new LogEntry(LogType.Information, "Testing GZip compression performance..."));
            
            var testData = GenerateTestData();
            
            // Started after data generation, so only the compression and decompression loop is
            // timed.
            var stopwatch = Stopwatch.StartNew();
            
            // Compress and decompress multiple times for accurate measurement
            byte[] compressedData = null;
            for (int i = 0; i < _compressionIterations; i++)
            {
                // Compression
                using (var outputStream = new MemoryStream())
                {
                    using (var gzipStream = new GZipStream(outputStream, CompressionMode.Compress))
                    {
                        gzipStream.Write(testData, 0, testData.Length);
                        // Closing writes the final compressed block before ToArray copies the
                        // buffer, so compressedData holds the complete stream. ToArray still works
                        // on the MemoryStream after it is closed.
                        gzipStream.Close();
                        compressedData = outputStream.ToArray();
                    }
                }
                
                // Decompression
                using (var inputStream = new MemoryStream(compressedData))
                {
                    using (var gzipStream = new GZipStream(inputStream, CompressionMode.Decompress))
                    {
                        using (var outputStream = new MemoryStream())
                        {
                            // The decompressed bytes are produced only for timing; they are
                            // discarded and not compared with testData.
                            gzipStream.CopyTo(outputStream);
                            var decompressedData = outputStream.ToArray();
                        }
                    }
                }
            }
            
            stopwatch.Stop();
            
            // Compressed size over original size, taken from the last iteration; e.g. 52,428,800
            // compressed bytes give 52,428,800 / 104,857,600 = 0.500.
            var compressionRatio = (double)compressedData.Length / testData.Length;
            // Counts the buffer twice per iteration, once compressed and once decompressed: 100 *
            // 10 * 2 = 2000 MB, so a 20-second loop reports 100.0 MB/s.
            var mbPerSecond = (double)_testDataSizeMB * _compressionIterations * 2 / stopwatch.Elapsed.TotalSeconds;
            
            // Added as a child of the outer result, with the figures built into OperationName.
            testResult.TestResults.Add(new TestResult()
            { 
                ID = subTestDescription.ID, 
                SubTestDescription = subTestDescription, 
                OperationName = $"GZip Compression ({_compressionIterations} iterations, {_testDataSizeMB}MB) - {mbPerSecond:F1} MB/s, ratio {compressionRatio:F3}", 
                GroupName = Name, 
                Duration = stopwatch.Elapsed
            });

            log?.Invoke(new LogEntry(LogType.Information, 
                $"GZip: {mbPerSecond:F1} MB/s, compression ratio: {compressionRatio:F3} " +
                $"({testData.Length:N0} → {compressedData.Length:N0} bytes)"));
        }

        private void DeflateCompressionTestImplementation(TestResult testResult, Action<LogEntry>? log)
        {
            // Same steps as the GZip test, using DeflateStream for both directions.
            var subTestDescription = SubTests.First(x => x.Enum == 1);
            
            log?.Invoke(new LogEntry(LogType.Information, "Testing Deflate compression performance..."));
            
            var testData = GenerateTestData();
            
            var stopwatch = Stopwatch.StartNew();
            
            byte[] compressedData = null;
            for (int i = 0; i < _compressionIterations; i++)
            {
                // Compression
                using (var outputStream = new MemoryStream())
                {
                    using (var deflateStream = new DeflateStream(outputStream, CompressionMode.Compress))
                    {
                        deflateStream.Write(testData, 0, testData.Length);
                        // Close finishes the Deflate stream before the buffer is copied out, for
                        // the same reason as in the GZip test.
                        deflateStream.Close();
                        compressedData = outputStream.ToArray();
                    }
                }
                
                // Decompression
                using (var inputStream = new MemoryStream(compressedData))
                {
                    using (var deflateStream = new DeflateStream(inputStream, CompressionMode.Decompress))
                    {
                        using (var outputStream = new MemoryStream())
                        {
                            deflateStream.CopyTo(outputStream);
                            var decompressedData = outputStream.ToArray();
                        }
                    }
                }
            }
            
            stopwatch.Stop();
            
            var compressionRatio = (double)compressedData.Length / testData.Length;
            // Same 2000 MB formula as GZip, so the three MB/s values can be compared directly.
            var mbPerSecond = (double)_testDataSizeMB * _compressionIterations * 2 / stopwatch.Elapsed.TotalSeconds;
            
            testResult.TestResults.Add(new TestResult()
            { 
                ID = subTestDescription.ID, 
                SubTestDescription = subTestDescription, 
                OperationName = $"Deflate Compression ({_compressionIterations} iterations, {_testDataSizeMB}MB) - {mbPerSecond:F1} MB/s, ratio {compressionRatio:F3}", 
                GroupName = Name, 
                Duration = stopwatch.Elapsed
            });

            log?.Invoke(new LogEntry(LogType.Information, 
                $"Deflate: {mbPerSecond:F1} MB/s, compression ratio: {compressionRatio:F3} " +
                $"({testData.Length:N0} → {compressedData.Length:N0} bytes)"));
        }

        private void BrotliCompressionTestImplementation(TestResult testResult, Action<LogEntry>? log)
        {
            // Same steps again with BrotliStream, created with CompressionMode only, so it uses
            // BrotliStream's default compression level.
            var subTestDescription = SubTests.First(x => x.Enum == 2);
            
            log?.Invoke(new LogEntry(LogType.Information, "Testing Brotli compression performance..."));
            
            var testData = GenerateTestData();
            
            var stopwatch = Stopwatch.StartNew();
            
            byte[] compressedData = null;
            for (int i = 0; i < _compressionIterations; i++)
            {
                // Compression
                using (var outputStream = new MemoryStream())
                {
                    using (var brotliStream = new BrotliStream(outputStream, CompressionMode.Compress))
                    {
                        brotliStream.Write(testData, 0, testData.Length);
                        // Close flushes the last Brotli output before ToArray, as in the other two
                        // tests.
                        brotliStream.Close();
                        compressedData = outputStream.ToArray();
                    }
                }
                
                // Decompression
                using (var inputStream = new MemoryStream(compressedData))
                {
                    using (var brotliStream = new BrotliStream(inputStream, CompressionMode.Decompress))
                    {
                        using (var outputStream = new MemoryStream())
                        {
                            brotliStream.CopyTo(outputStream);
                            var decompressedData = outputStream.ToArray();
                        }
                    }
                }
            }
            
            stopwatch.Stop();
            
            var compressionRatio = (double)compressedData.Length / testData.Length;
            // Elapsed covers only this loop, and the same value is stored as the sub-result's
            // Duration.
            var mbPerSecond = (double)_testDataSizeMB * _compressionIterations * 2 / stopwatch.Elapsed.TotalSeconds;
            
            testResult.TestResults.Add(new TestResult()
            { 
                ID = subTestDescription.ID, 
                SubTestDescription = subTestDescription, 
                OperationName = $"Brotli Compression ({_compressionIterations} iterations, {_testDataSizeMB}MB) - {mbPerSecond:F1} MB/s, ratio {compressionRatio:F3}", 
                GroupName = Name, 
                Duration = stopwatch.Elapsed
            });

            // The log line adds exact byte counts, e.g. "104,857,600 → 52,428,800 bytes", which
            // OperationName leaves out.
            log?.Invoke(new LogEntry(LogType.Information, 
                $"Brotli: {mbPerSecond:F1} MB/s, compression ratio: {compressionRatio:F3} " +
                $"({testData.Length:N0} → {compressedData.Length:N0} bytes)"));
        }
    }
}
