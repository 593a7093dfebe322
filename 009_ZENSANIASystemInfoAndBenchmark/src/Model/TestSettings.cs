/*
 * Options passed to a benchmark's ExecuteTest: an optional disc test path, an optional log
 * callback, an optional SQL connection, and a temporary folder under the current user's temp path.
 */
using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.DataTransfer.DTO.Launcher;
using ZENSANIA.SystemInfoAndBenchmark.Interface;
using System.Collections.Concurrent;
using System.IO;

namespace ZENSANIA.SystemInfoAndBenchmark.Model
{
    public class TestSettings
    {
        public string? CustomDiscTestPath { get; set; }
        public Action<LogEntry>? OnLog { get; set; }
        public ConnectionFavourite? SqlConnection { get; set; }

        public string TemporaryPath { get; set; } = Path.Combine(Path.GetTempPath(), "ZensaniaBenchmark");
    }
}
