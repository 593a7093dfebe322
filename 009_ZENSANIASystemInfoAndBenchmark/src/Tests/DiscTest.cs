/*
 * Measures disc throughput by writing random data to files and reading it back, first with one
 * large file and then with many small ones. Each phase adds a sub-result with MB/s, and the
 * small-file phases also report files/s. ExecuteTest stores the settings in a field that both
 * phase methods read for the target folder, so it must run before them. The large-file phase runs
 * first, and each phase deletes its own files after its read timing stops.
 */
using ZENSANIA.DataTransfer.DTO.Benchmark;
using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.SystemInfoAndBenchmark.Interface;
using ZENSANIA.SystemInfoAndBenchmark.Model;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace ZENSANIA.SystemInfoAndBenchmark.Tests;

public class DiscTest : IBenchmarkTest
{
	/// <summary>
	/// These sizes in MB set WriteFile's chunk count and are the numerator of every rate; 250 MB
	/// becomes 32,000 chunks of 8 KB.
	/// </summary>
	private int _lageFileSizeInMb = 250;
	private int _smallFilesCount = 250;
	private int _smallFileSizeInMb = 1;

	/// <summary>
	/// ExecuteTest assigns this on each run, and LargeFileTest and SmallFileTest read it, so they
	/// depend on that call having happened.
	/// </summary>
	private TestSettings _testSettings;

	public string ShortName => "HDD";

	public string Description => "Checks the performance of the hard disc";
	public int ExecutionOrder => 2;
	public Guid ID => Guid.Parse("558101D4-57F1-4971-A15B-4A8D6E1CAEF1");
	public string Name => "Disc Performance Test";
	/// <summary>
	/// A new list is built on each access, and the phase methods pick entries by Enum value rather
	/// than position, so the listed order (0, 1, 3, 2) has no effect.
	/// </summary>
	public List<TestDescription> SubTests => new()
		{
			new TestDescription("Large File Write Test", 0, Guid.Parse("59A1DF1E-0D0E-4A1E-A3EE-2717F2CBE266")),
			new TestDescription("Large File Read Test", 1, Guid.Parse("2D6DAF40-E3C7-475F-8C7D-0E0934018326")),
			new TestDescription("Small File Read Test", 3, Guid.Parse("64D6AF91-D323-4FC7-862D-B757B8BF259C")),
			new TestDescription("Small File Write Test", 2, Guid.Parse("DF1E5B67-CC04-42D2-89AE-BDADE5956E00"))
		};

	public TestResult ExecuteTest(TestSettings testSettings)
	{
		var stopwatch = Stopwatch.StartNew();
		var testResult = new TestResult();
		_testSettings = testSettings;

		// Settings are dereferenced without a null check here, so a null argument throws.
		var log = testSettings.OnLog;
		log?.Invoke(new LogEntry(LogEntry.LogType.Information, "Starting Disc Tests"));
		stopwatch.Start();


		LargeFileTest(testResult, log);
		SmallFileTest(testResult, log);



		stopwatch.Stop();
		testResult.OperationName = Name;
		testResult.Duration = stopwatch.Elapsed;
		return testResult;
	}

	private void LargeFileTest(TestResult testResult, Action<LogEntry>? log)
	{
		var desc = SubTests.First(x => x.Enum == 0);
		log?.Invoke(new LogEntry(LogEntry.LogType.Information, $"Starting to Write Large File to Disc"));
		var watch = Stopwatch.StartNew();

		// A non-null CustomDiscTestPath takes precedence over TemporaryPath as the folder for the
		// test file.
		var largeFilePath = Path.Combine(
			_testSettings.CustomDiscTestPath ?? _testSettings.TemporaryPath, "LargeFileTest.dat");
		WriteFile(largeFilePath, _lageFileSizeInMb);

		watch.Stop();
		// The rate is megabytes over elapsed seconds, so 250 MB written in 2 s gives 125.0 MB/s.
		var rate = _lageFileSizeInMb / watch.Elapsed.TotalSeconds;
		testResult.TestResults.Add(new()
		{
			ID = desc.ID,
			SubTestDescription = desc,
			OperationName = $"Writing Lage File ({_lageFileSizeInMb:N0}MB) To Disc - {rate:F1} MB/s",
			GroupName = Name,
			Duration = watch.Elapsed
		});
		watch.Reset();
		watch.Start();
		log?.Invoke(new LogEntry(LogEntry.LogType.Information, $"Starting to Read Large File from Disc"));

		desc = SubTests.First(x => x.Enum == 1);
		// The read uses the file just written; if it is missing, ReadFile returns at once and a
		// timing is still recorded.
		ReadFile(largeFilePath);

		watch.Stop();
		var rate2 = _lageFileSizeInMb / watch.Elapsed.TotalSeconds;
		testResult.TestResults.Add(new()
		{
			ID = desc.ID,
			SubTestDescription = desc,
			OperationName = $"Reading Lage File ({_lageFileSizeInMb:N0}MB) From Disc - {rate2:F1} MB/s",
			GroupName = Name,
			Duration = watch.Elapsed
		});
		watch.Reset();


		// The file is removed only after both timings have stopped, so deletion is never measured.
		if (File.Exists(largeFilePath)) File.Delete(largeFilePath);
	}

	private void SmallFileTest(TestResult testResult, Action<LogEntry>? log)
	{
		var desc = SubTests.First(x => x.Enum == 2);
		log?.Invoke(new LogEntry(LogEntry.LogType.Information, $"Starting to Write Small Files to Disc"));
		var watch = Stopwatch.StartNew();

		var smallFilePaths = new List<string>();
		for (int i = 0; i < _smallFilesCount; i++)
		{
			var smallFilePath = Path.Combine(
				_testSettings.CustomDiscTestPath ?? _testSettings.TemporaryPath, $"SmallFile{i}.dat");
			WriteFile(smallFilePath, _smallFileSizeInMb);
			smallFilePaths.Add(smallFilePath);
		}

		watch.Stop();
		// bytes holds a total in MB: 250 files × 1 MB gives 250, so dividing by seconds yields
		// MB/s.
		var bytes = _smallFilesCount * _smallFileSizeInMb;
		var rate = bytes / watch.Elapsed.TotalSeconds;
		// This is files per second, so 250 files in 5 s gives 50.0 files/s.
		var rate2 = _smallFilesCount / watch.Elapsed.TotalSeconds;
		testResult.TestResults.Add(new()
		{
			ID = desc.ID,
			SubTestDescription = desc,
			OperationName = $"Writing Small Files ({_smallFilesCount}x{_smallFileSizeInMb:N0}MB) To Disc - {rate:F1} MB/s, {rate2:F1} files/s",
			GroupName = Name,
			Duration = watch.Elapsed
		});
		watch.Reset();
		watch.Start();
		log?.Invoke(new LogEntry(LogEntry.LogType.Information, $"Starting to Read Small Files from Disc"));

		desc = SubTests.First(x => x.Enum == 3);
		smallFilePaths.ForEach(ReadFile);

		watch.Stop();
		var rate3 = bytes / watch.Elapsed.TotalSeconds;
		var rate4 = _smallFilesCount / watch.Elapsed.TotalSeconds;
		testResult.TestResults.Add(new()
		{
			ID = desc.ID,
			SubTestDescription = desc,
			OperationName = $"Reading Small Files ({_smallFilesCount}x{_smallFileSizeInMb:N0}MB) From Disc - {rate3:F1} MB/s, {rate4:F1} files/s",
			GroupName = Name,
			Duration = watch.Elapsed
		});
		watch.Reset();


		smallFilePaths.ForEach(x =>
		{
			if (File.Exists(x)) File.Delete(x);
		});
	}

	private static void ReadFile(string largeFilePath)
	{
		if (!File.Exists(largeFilePath)) return;

		// Read() takes one character per call through StreamReader, so the timing covers text
		// decoding as well as disc I/O.
		var reader = new StreamReader(largeFilePath);
		while (!reader.EndOfStream)
		{
			reader.Read();
		}

		reader.Close();
	}

	/// <summary>
	/// The method creates the parent folder if needed and deletes any existing file first, so
	/// File.OpenWrite always starts on a new, empty file.
	/// </summary>
	private void WriteFile(string largeFilePath, int lageFileSizeInMb)
	{
		if (!Directory.Exists(Path.GetDirectoryName(largeFilePath)))
		{
			Directory.CreateDirectory(Path.GetDirectoryName(largeFilePath));
		}
		if (File.Exists(largeFilePath))
		{
			File.Delete(largeFilePath);
		}

		var buffer = new byte[8192];
		var rand = new Random();
		using var stream = File.OpenWrite(largeFilePath);
		// Each pass writes one 8,192-byte buffer, so 128 passes make 1 MiB; the buffer is refilled
		// with random bytes on every pass.
		for (int bytesWritten = 0; bytesWritten < lageFileSizeInMb * 128; bytesWritten++)
		{
			rand.NextBytes(buffer);
			stream.Write(buffer, 0, buffer.Length);
		}
	}
}
