/*
 * Tests that ArchiveHelper gathers text, exception details and files into a crash report zip in a
 * per-application folder under the temp path, and that it logs a missing file instead of throwing.
 * Each test instance gets its own application name and source folder, and Dispose deletes both.
 * ReadEntries reopens the saved zip and maps each entry name to its text, so the assertions
 * compare names and contents directly.
 */
using System.IO.Compression;
using ZENSANIA.DevExpressGenericDialogs.Helper;

namespace Backend.Tests.Part005
{
    /// <summary>
    ///     The crash report zip that the exception and application error dialogs save.
    /// </summary>
    public class ArchiveHelperTests : IDisposable
    {
        /// <summary>
        /// The Guid suffix gives each test instance its own output folder, so repeated or parallel
        /// runs never read each other's reports.
        /// </summary>
        private readonly string _applicationName = "Part005Test_" + Guid.NewGuid().ToString("N");
        private readonly string _sourceDir = Directory.CreateTempSubdirectory("part005").FullName;

        public void Dispose()
        {
            // The first test asserts that CloseAndSaveArchive writes the zip into this folder, so
            // the recursive delete removes the report as well.
            Directory.Delete(Path.Combine(Path.GetTempPath(), _applicationName), true);
            Directory.Delete(_sourceDir, true);
        }

        private static Dictionary<string, string> ReadEntries(string zipPath)
        {
            using var zip = ZipFile.OpenRead(zipPath);
            // Backslashes become slashes so that an entry put in a subfolder compares as
            // "logs/app.txt" whichever separator the helper used. ToDictionary throws on a
            // repeated name, so the test also fails if any entry is written twice.
            return zip.Entries.ToDictionary(e => e.FullName.Replace('\\', '/'), e =>
            {
                using var reader = new StreamReader(e.Open());
                return reader.ReadToEnd();
            });
        }

        [Fact]
        public void CloseAndSaveArchive_WritesReportWithTextExceptionAndFile()
        {
            var logFile = Path.Combine(_sourceDir, "app.log");
            File.WriteAllText(logFile, "log line");
            var exception = new InvalidOperationException("outer", new ArgumentException("inner"));

            string zipPath;
            using (var archive = new ArchiveHelper(_applicationName))
            {
                archive.PutTextfileInArchive("details", "ErrorDetails");
                // Whitespace-only text: the exact entry list below has no "Blank.txt", so text
                // like this must produce no entry.
                archive.PutTextfileInArchive("  ", "Blank");
                // The third argument is a subfolder, so this entry is expected as "logs/app.txt".
                archive.PutTextfileInArchive("nested", "app", "logs");
                archive.PutExceptionInArchive(exception);
                archive.PutFileInArchive(logFile);
                zipPath = archive.CloseAndSaveArchive(false);
            }

            Assert.Equal(Path.Combine(Path.GetTempPath(), _applicationName), Path.GetDirectoryName(zipPath));
            // The default name is CrashReport_ plus the date and time to the second, for example
            // CrashReport_2025-03-01_08-00-00.zip.
            Assert.Matches(@"CrashReport_\d{4}-\d{2}-\d{2}_\d{2}-\d{2}-\d{2}\.zip$", zipPath);
            var entries = ReadEntries(zipPath);
            // Ordinal sorting fixes the order whatever order the helper wrote in. The list is
            // exact and has no Log.txt, so a run in which every step succeeds writes no log entry.
            Assert.Equal(new[] { "ErrorDetails.txt", "Exception.txt", "app.log", "logs/app.txt" }, entries.Keys.OrderBy(x => x, StringComparer.Ordinal));
            Assert.Equal("details", entries["ErrorDetails.txt"]);
            Assert.Equal("nested", entries["logs/app.txt"]);
            Assert.Equal("log line", entries["app.log"]);
            // Each exception section starts with a dashed header naming the type, then a newline
            // and "Message:" followed by two spaces; inner exceptions get an "Inner Exception"
            // header.
            Assert.Contains("----------Exception System.InvalidOperationException----------\nMessage:  outer", entries["Exception.txt"]);
            Assert.Contains("----------Inner Exception System.ArgumentException----------\nMessage:  inner", entries["Exception.txt"]);
        }

        [Fact]
        public void PutFileInArchive_MissingFile_IsReportedInLogEntry()
        {
            var missing = Path.Combine(_sourceDir, "missing.log");
            string zipPath;
            using (var archive = new ArchiveHelper(_applicationName))
            {
                // The file does not exist, and the second argument would be its name inside the
                // zip.
                archive.PutFileInArchive(missing, "renamed.log");
                // The second argument replaces the timestamped default file name.
                zipPath = archive.CloseAndSaveArchive(false, "custom.zip");
            }

            Assert.Equal("custom.zip", Path.GetFileName(zipPath));
            var entries = ReadEntries(zipPath);
            Assert.Contains($"Error adding file {missing} :", entries["Log.txt"]);
        }
    }
}
