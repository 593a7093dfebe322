/*
 * Measures cryptographic throughput with three sub-tests that ExecuteTest runs in a fixed order.
 * They cover AES-256 encrypt-then-decrypt of a 1 KB random buffer, SHA-256 and MD5 hashing of such
 * a buffer, and RSA-2048 OAEP encrypt/decrypt plus sign/verify. Each sub-test appends one child
 * TestResult to the parent it receives, giving three children. The MD5 and RSA signing timings go
 * only to the log. Rates are operation count over elapsed seconds, and the AES and hash tests also
 * report MB/s.
 */
using System.Diagnostics;
using System.Security.Cryptography;
using System.Text;
using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.SystemInfoAndBenchmark.Interface;
using ZENSANIA.SystemInfoAndBenchmark.Model;

namespace ZENSANIA.SystemInfoAndBenchmark.Tests
{
    public class CryptographyTest : IBenchmarkTest
    {
        /// <summary>
        /// These counts are int constants, so the MB/s byte products below use int arithmetic. The
        /// current products stay below int.MaxValue (2,147,483,647).
        /// </summary>
        private const int _aesOperations = 100000;
        private const int _hashOperations = 1000000;
        private const int _rsaOperations = 1000;
        private const int _testDataSize = 1024; // 1KB

        public string Description => "Tests cryptographic operations performance including encryption, hashing, and digital signatures";
        public int ExecutionOrder => 4;
        public Guid ID => Guid.Parse("A1B2C3D4-5E6F-7890-ABCD-EF1234567890");
        public string Name => "Cryptography Performance Test";
        public string ShortName => "Crypto";

        public List<DataTransfer.DTO.Benchmark.TestDescription> SubTests
        {
            get
            {
                return new()
                {
                    new DataTransfer.DTO.Benchmark.TestDescription("AES Encryption Test", 0, Guid.Parse("B2C3D4E5-6F78-9012-BCDE-F23456789012")),
                    new DataTransfer.DTO.Benchmark.TestDescription("Hash Computation Test", 1, Guid.Parse("C3D4E5F6-7890-1234-CDEF-345678901234")),
                    new DataTransfer.DTO.Benchmark.TestDescription("RSA Operations Test", 2, Guid.Parse("D4E5F678-9012-3456-DEF0-456789012345"))
                };
            }
        }

        /// <summary>
        /// testSettings?.OnLog tolerates both a null settings object and a null callback. In either
        /// case logging is skipped.
        /// </summary>
        public DataTransfer.DTO.Benchmark.TestResult ExecuteTest(TestSettings testSettings)
        {
            var overallStopwatch = Stopwatch.StartNew();
            var _testResults = new DataTransfer.DTO.Benchmark.TestResult();

            var log = testSettings?.OnLog;
            log?.Invoke(new DataTransfer.DTO.Common.LogEntry(DataTransfer.DTO.Common.LogEntry.LogType.Debug, "Starting Cryptography Tests"));

            overallStopwatch.Start();

            // AES Tests
            AesEncryptionTestImplementation(_testResults, log);

            // Hash Tests
            HashComputationTestImplementation(_testResults, log);

            // RSA Tests
            RsaOperationsTestImplementation(_testResults, log);

            overallStopwatch.Stop();

            _testResults.OperationName = Name;
            _testResults.Duration = overallStopwatch.Elapsed;

            return _testResults;
        }

        private void AesEncryptionTestImplementation(DataTransfer.DTO.Benchmark.TestResult testResult, Action<LogEntry>? log)
        {
            var testDesc = SubTests.First(x => x.Enum == 0);
            if (log != null)
                log(new DataTransfer.DTO.Common.LogEntry(DataTransfer.DTO.Common.LogEntry.LogType.Debug, "Testing AES encryption performance..."));

            // One Aes instance, key and IV serve every iteration. Fresh encryptor and decryptor
            // transforms are created each time, so creating them is part of the timed cost.
            using (var aes = Aes.Create())
            {
                // Setting KeySize before GenerateKey makes the generated key 32 bytes.
                aes.KeySize = 256;
                aes.GenerateKey();
                aes.GenerateIV();

                var testData = new byte[_testDataSize];
                var random = new Random();
                random.NextBytes(testData);

                var stopwatch = Stopwatch.StartNew();

                for (var i = 0; i < _aesOperations; i++)
                {
                    using (var encryptor = aes.CreateEncryptor())
                    using (var msEncrypt = new MemoryStream())
                    using (var csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                    {
                        csEncrypt.Write(testData, 0, testData.Length);
                        // FlushFinalBlock writes the padded final block before ToArray. Without it
                        // the last block would be missing. With the default PKCS7 padding, 1,024
                        // input bytes become 1,040 encrypted bytes.
                        csEncrypt.FlushFinalBlock();

                        var encrypted = msEncrypt.ToArray();

                        // Decrypt
                        using (var decryptor = aes.CreateDecryptor())
                        using (var msDecrypt = new MemoryStream(encrypted))
                        using (var csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                        {
                            var decrypted = new byte[testData.Length];
                            // ReadExactly fills all 1,024 bytes or throws EndOfStreamException.
                            // The decryptor strips the padding block.
                            csDecrypt.ReadExactly(decrypted, 0, decrypted.Length);
                        }
                    }
                }

                stopwatch.Stop();
                var opsPerSecond = _aesOperations / stopwatch.Elapsed.TotalSeconds;
                // Counts both directions: 100,000 × 1,024 × 2 = 204,800,000 bytes, about 195.3
                // MiB. At 2 s that gives about 97.7 MB/s.
                var mbPerSecond = (_aesOperations * _testDataSize * 2) / (1024.0 * 1024.0) / stopwatch.Elapsed.TotalSeconds;

                testResult.TestResults.Add(new DataTransfer.DTO.Benchmark.TestResult
                {
                    ID = testDesc.ID,
                    SubTestDescription = testDesc,
                    OperationName = $"AES-256 Encryption/Decryption ({_aesOperations:N0} operations) - {opsPerSecond:N0} ops/s, {mbPerSecond:F1} MB/s",
                    GroupName = Name,
                    Duration = stopwatch.Elapsed
                });
                if (log != null)
                    log(new DataTransfer.DTO.Common.LogEntry(DataTransfer.DTO.Common.LogEntry.LogType.Debug, $"AES performance: {opsPerSecond:F0} ops/sec, {mbPerSecond:F1} MB/s"));
            }
        }

        private void HashComputationTestImplementation(DataTransfer.DTO.Benchmark.TestResult testResult, Action<LogEntry>? log)
        {
            var testDesc = SubTests.First(x => x.Enum == 1);
            if (log != null)
                log(new DataTransfer.DTO.Common.LogEntry(DataTransfer.DTO.Common.LogEntry.LogType.Debug, "Testing hash computation performance..."));

            var testData = new byte[_testDataSize];
            var random = new Random();
            random.NextBytes(testData);

            // One SHA256 instance is reused, and each ComputeHash call hashes the whole buffer
            // from a fresh state.
            using var sha256 = SHA256.Create();
            var stopwatch = Stopwatch.StartNew();

            for (var i = 0; i < _hashOperations; i++)
            {
                sha256.ComputeHash(testData);
            }

            stopwatch.Stop();
            var opsPerSecond = _hashOperations / stopwatch.Elapsed.TotalSeconds;
            // 1,000,000 × 1,024 = 1,024,000,000 bytes, about 976.6 MiB. A _hashOperations above
            // 2,097,151 would push this int product past int.MaxValue.
            var mbPerSecond = (_hashOperations * _testDataSize) / (1024.0 * 1024.0) / stopwatch.Elapsed.TotalSeconds;

            testResult.TestResults.Add(new DataTransfer.DTO.Benchmark.TestResult
            {
                ID = testDesc.ID,
                SubTestDescription = testDesc,
                OperationName = $"SHA-256 Hash Computation ({_hashOperations:N0} operations) - {opsPerSecond:N0} ops/s, {mbPerSecond:F1} MB/s",
                GroupName = Name,
                Duration = stopwatch.Elapsed
            });
            if (log != null)
                log(new DataTransfer.DTO.Common.LogEntry(DataTransfer.DTO.Common.LogEntry.LogType.Debug, $"Hash performance: {opsPerSecond:F0} ops/sec, {mbPerSecond:F1} MB/s"));

            // MD5 is timed on the same buffer. Restart zeroes and restarts the stopwatch, and the
            // result is only logged, not added to testResult.
            using var md5 = MD5.Create();
            stopwatch.Restart();

            for (var i = 0; i < _hashOperations; i++)
            {
                md5.ComputeHash(testData);
            }

            stopwatch.Stop();
            var md5OpsPerSecond = _hashOperations / stopwatch.Elapsed.TotalSeconds;
            var md5MbPerSecond = (_hashOperations * _testDataSize) / (1024.0 * 1024.0) / stopwatch.Elapsed.TotalSeconds;
            if (log != null)
                log(new DataTransfer.DTO.Common.LogEntry(DataTransfer.DTO.Common.LogEntry.LogType.Debug, $"MD5 performance: {md5OpsPerSecond:F0} ops/sec, {md5MbPerSecond:F1} MB/s"));
        }

        private void RsaOperationsTestImplementation(DataTransfer.DTO.Benchmark.TestResult testResult, Action<LogEntry>? log)
        {
            var testDesc = SubTests.First(x => x.Enum == 2);
            if (log != null)
                log(new DataTransfer.DTO.Common.LogEntry(DataTransfer.DTO.Common.LogEntry.LogType.Debug, "Testing RSA operations performance..."));

            // A 2048-bit key with OAEP-SHA256 accepts at most 256 − 2×32 − 2 = 190 bytes of
            // plaintext. The 42-byte UTF-8 test message fits.
            using var rsa = RSA.Create(2048);
            var testMessage = Encoding.UTF8.GetBytes("This is a test message for RSA encryption.");
            var stopwatch = Stopwatch.StartNew();

            for (var i = 0; i < _rsaOperations; i++)
            {
                // One public-key encrypt plus one private-key decrypt count as a single operation.
                // OAEP is randomized, so each ciphertext differs.
                var signature = rsa.Encrypt(testMessage, RSAEncryptionPadding.OaepSHA256);
                rsa.Decrypt(signature, RSAEncryptionPadding.OaepSHA256);
            }

            stopwatch.Stop();
            // For example, 1,000 operations in 2.5 s gives 400.0 ops/s. The result shows one
            // decimal place because RSA rates can be low.
            var rsaOpsPerSecond = _rsaOperations / stopwatch.Elapsed.TotalSeconds;

            testResult.TestResults.Add(new DataTransfer.DTO.Benchmark.TestResult
            {
                ID = testDesc.ID,
                SubTestDescription = testDesc,
                OperationName = $"RSA-2048 Encryption/Decryption ({_rsaOperations:N0} operations) - {rsaOpsPerSecond:F1} ops/s",
                GroupName = Name,
                Duration = stopwatch.Elapsed
            });
            if (log != null)
                log(new DataTransfer.DTO.Common.LogEntry(DataTransfer.DTO.Common.LogEntry.LogType.Debug, $"RSA performance: {rsaOpsPerSecond:F2} ops/sec"));

            // Signing and verifying with PKCS#1 v1.5 and SHA-256 reuse the same key. VerifyData's
            // result is not checked, and this rate is only logged.
            stopwatch.Restart();
            for (var i = 0; i < _rsaOperations; i++)
            {
                var signature2 = rsa.SignData(testMessage, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                rsa.VerifyData(testMessage, signature2, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            }

            stopwatch.Stop();
            var signOpsPerSecond = _rsaOperations / stopwatch.Elapsed.TotalSeconds;
            if (log != null)
                log(new DataTransfer.DTO.Common.LogEntry(DataTransfer.DTO.Common.LogEntry.LogType.Debug, $"RSA signing performance: {signOpsPerSecond:F2} ops/sec"));
        }
    }
}
