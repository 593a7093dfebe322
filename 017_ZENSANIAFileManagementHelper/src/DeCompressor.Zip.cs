/*
 * Extracts a zip archive into a target directory and reports progress. If a password is set, the
 * stream is opened through CryptedArchive; otherwise it is read as a plain zip. One counting
 * callback is shared by every output stream, so byte and percent counters carry on from one entry
 * to the next. Entries are either all extracted, or filtered by a regex over their paths, which
 * may first be rebased by SelectAndMakeEntriesRelative. Each directory and file path goes through
 * GetEntryPath before anything is created.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;
using ZENSANIA.FileManagementHelper.Helper;
using ZENSANIA.FileManagementHelper.Model;

namespace ZENSANIA.FileManagementHelper
{
    public static partial class DeCompressor
    {
        private static void DecompressZip(string zipfile, string target, DeCompressorSettings settings)
        {
            using (var stream = new FileStream(zipfile, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                var archive = string.IsNullOrWhiteSpace(settings.ArchivePassword)
                    ? new ZipArchive(stream, ZipArchiveMode.Read)
                    : CryptedArchive.Open(stream, settings.ArchivePassword);

                // The total is the sum of the uncompressed length of every entry in the archive,
                // whether or not a selector later skips it. Directory entries add 0.
                var totalBytes = archive.Entries.Sum(e => e.Length);
                long bytesReadOverall = 0;
                long bytesSinceLastReport = 0;
                var lastPercent = -1;
                // With the default setting this is 1000 bytes; see GetExecutionBytes for null,
                // non-positive and fractional values.
                var reportThreshold = GetExecutionBytes(settings.OnByteWrittenExecutionBytes);

                // The callback receives a byte count from the ProgressStream around each output
                // file. Because the closure captures the counters above, they keep growing across
                // all entries.
                var totalBytesProgress = new SynchronousProgress<int>(bytesRead =>
                {
                    bytesReadOverall += bytesRead;
                    bytesSinceLastReport += bytesRead;

                    var percent = GetPercent(bytesReadOverall, totalBytes);

                    // A report fires once the bytes since the last report reach the threshold, or
                    // once everything is written. The counter is then reset to 0, not reduced by
                    // the threshold. For example, with a threshold of 1000 and writes of 600
                    // bytes, the report fires at 1200, and the next one needs two more writes.
                    if (bytesSinceLastReport >= reportThreshold || bytesReadOverall == totalBytes)
                    {
                        bytesSinceLastReport = 0;
                        settings.OnByteWritten?.Invoke(CreateProgress(totalBytes, bytesReadOverall, percent, "Unpacking files..."));
                    }

                    // The percent is rounded, so OnPercentCompleted fires only when the integer
                    // value rises. That gives at most one call per percent step, however many
                    // writes occur.
                    if (percent > lastPercent)
                    {
                        lastPercent = percent;
                        settings.OnPercentCompleted?.Invoke(CreateProgress(totalBytes, bytesReadOverall, percent, "Unpacking files..."));
                    }

                });

                var selectorSettings = settings.ArchiveContentSelectorSettings;

                // No selector settings, paste everything to target
                if (selectorSettings == null)
                {
                    foreach (var entry in archive.Entries)
                    {
                        // A zip directory entry has an empty Name and a FullName ending in "/".
                        // The slash is trimmed before the path check, so the directory itself is
                        // created.
                        if (string.IsNullOrEmpty(entry.Name) && entry.FullName.EndsWith("/", StringComparison.Ordinal))
                        {
                            var dirPath = GetEntryPath(target, entry.FullName.TrimEnd('/', '\\'));

                            if (!string.IsNullOrWhiteSpace(dirPath) && !Directory.Exists(dirPath))
                                Directory.CreateDirectory(dirPath);
                        }
                        else
                        {
                            using (var inputStream = entry.Open())
                            {
                                var completePath = GetEntryPath(target, entry.FullName);
                                var directoryPath = Path.GetDirectoryName(completePath);

                                if (!string.IsNullOrWhiteSpace(directoryPath) && !Directory.Exists(directoryPath))
                                    Directory.CreateDirectory(directoryPath);

                                // FileMode.Create truncates an existing file with the same path
                                // instead of failing.
                                using (var outputStream = new ProgressStream(new FileStream(completePath, FileMode.Create, FileAccess.Write, FileShare.None), null, totalBytesProgress))
                                    inputStream.CopyTo(outputStream);
                            }
                        }
                    }
                }
                else
                {
                    // Selector settings non-default, unpaste only specified files to target
                    var searchMask = new Regex(string.IsNullOrWhiteSpace(selectorSettings.SearchMask) ? ".*" : selectorSettings.SearchMask);

                    // With ExtractRelative the paths come back rebased, for example
                    // "restore/2024/a.bak". Otherwise each entry keeps its FullName.
                    var entries = selectorSettings.ExtractRelative
                        ? SelectAndMakeEntriesRelative(archive, selectorSettings)
                        : archive.Entries.Select(x => (Entry: x, EntryPath: x.FullName)).ToList();

                    foreach (var (entry, entryPath) in entries)
                    {
                        // The unanchored regex is applied to the possibly rebased path, so a match
                        // anywhere counts. For example, "\.bak" selects "restore/2024/a.bak". The
                        // default ".*" matches every path.
                        if (searchMask.Matches(entryPath).Count <= 0)
                            continue;

                        // The directory test uses the entry's original name, while the path
                        // written to disk is the rebased one.
                        if (string.IsNullOrEmpty(entry.Name) && entry.FullName.EndsWith("/", StringComparison.Ordinal))
                        {
                            var dirPath = GetEntryPath(target, entryPath.TrimEnd('/', '\\'));

                            if (!string.IsNullOrWhiteSpace(dirPath) && !Directory.Exists(dirPath))
                                Directory.CreateDirectory(dirPath);
                        }
                        else
                        {
                            using (var inputStream = entry.Open())
                            {
                                var completePath = GetEntryPath(target, entryPath);
                                var directoryPath = Path.GetDirectoryName(completePath);

                                if (!string.IsNullOrWhiteSpace(directoryPath) && !Directory.Exists(directoryPath))
                                    Directory.CreateDirectory(directoryPath);
                                using (var outputStream = new ProgressStream(new FileStream(completePath, FileMode.Create, FileAccess.Write, FileShare.None), null, totalBytesProgress))
                                    inputStream.CopyTo(outputStream);
                            }
                        }

                    }
                }

                // This guarantees a closing 100 percent report when the loop never got there. That
                // happens for an empty archive, where the callback never runs and lastPercent
                // stays -1, or when filtering skips bytes counted in the total. OnByteWritten gets
                // no such final call.
                if (settings.OnPercentCompleted != null && lastPercent < 100)
                    settings.OnPercentCompleted(CreateProgress(totalBytes, totalBytes, 100, "Unpacking files..."));
            }
        }

        /// <summary>
        /// Resolves both paths to full form and requires the combined one to equal the target or
        /// lie beneath it, comparing without regard to case. For example, target "C:\out" with
        /// entry "../x.txt" resolves to "C:\x.txt" and throws. A rooted entry path, which
        /// Path.Combine returns unchanged, is checked the same way. The caller gets the combined
        /// path, not the full one.
        /// </summary>
        private static string GetEntryPath(string target, string entryPath)
        {
            var combined = Path.Combine(target, entryPath);
            // An empty target is resolved as the current directory. Trailing separators are
            // trimmed so "C:\out\" and "C:\out" compare equal.
            var basePath = Path.GetFullPath(string.IsNullOrEmpty(target) ? "." : target)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            var fullPath = Path.GetFullPath(string.IsNullOrEmpty(combined) ? "." : combined)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);

            // Adding the separator before StartsWith stops a sibling such as "C:\out2" from
            // passing as a child of "C:\out".
            if (!string.Equals(fullPath, basePath, StringComparison.OrdinalIgnoreCase) &&
                !fullPath.StartsWith(basePath + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
                throw new InvalidDataException($"Archive entry {entryPath} is outside of the target directory");

            return combined;
        }

        /// <summary>
        /// A zero or negative total counts as complete and returns 100. Otherwise the percent is
        /// computed in decimal, capped at 100, and rounded to the nearest even integer. For
        /// example, 995 of 1000 gives 99.5, which becomes 100, and 1 of 3 gives 33.
        /// </summary>
        internal static int GetPercent(long currentBytes, long totalBytes)
        {
            if (totalBytes <= 0)
                return 100;

            var exactPercent = ((decimal) currentBytes) / totalBytes * 100;
            return Convert.ToInt32(Math.Min(100m, exactPercent));
        }

        /// <summary>
        /// A null or non-positive setting becomes 1000, and fractions round up, so 2.5 gives 3.
        /// </summary>
        internal static long GetExecutionBytes(double? configuredBytes)
        {
            var interval = configuredBytes.GetValueOrDefault(1000.0);
            if (interval <= 0)
                interval = 1000;

            return Convert.ToInt64(Math.Ceiling(interval));
        }

        /// <summary>
        /// Entry counters are always reported as 0 here; only byte totals and percent are filled
        /// in.
        /// </summary>
        private static Progress CreateProgress(long totalBytes, long currentBytes, int percent, string message)
        {
            return new Progress
            {
                ByteTotal = totalBytes,
                CurrentByte = currentBytes,
                Percent = percent,
                Message = message,
                CurrentEntry = 0,
                TotalEntries = 0
            };
        }

        /// <summary>
        /// Selects the entries below PathInArchive and gives each its path relative to that folder,
        /// placed under PathInDestination; for example "db/2024/a.bak" with PathInArchive "db" and
        /// PathInDestination "restore" becomes "restore/2024/a.bak". A blank PathInArchive selects
        /// every entry.
        /// </summary>
        private static List<(ZipArchiveEntry Entry, string EntryPath)> SelectAndMakeEntriesRelative(ZipArchive archive, ArchiveContentSelectorSettings selectorSettings)
        {
            // Backslashes become "/" and outer slashes are stripped on both paths, so "\db\" and
            // "db/" act the same.
            var prefix = (selectorSettings.PathInArchive ?? string.Empty).Replace('\\', '/').Trim('/');
            var destination = (selectorSettings.PathInDestination ?? string.Empty).Replace('\\', '/').Trim('/');
            var selectedEntries = new List<(ZipArchiveEntry Entry, string EntryPath)>();

            foreach (var entry in archive.Entries)
            {
                var entryPath = entry.FullName.Replace('\\', '/');

                if (prefix.Length > 0)
                {
                    // The prefix match ignores case and requires the following "/". With prefix
                    // "db", this selects "db/a.bak" but not "dbx/a.bak" or the bare file "db".
                    if (!entryPath.StartsWith(prefix + "/", StringComparison.OrdinalIgnoreCase))
                        continue;

                    entryPath = entryPath.Substring(prefix.Length + 1);
                }

                // The selected folder's own directory entry has nothing left to place.
                if (entryPath.Length == 0)
                    continue;

                // A blank destination leaves the rebased path as it is; otherwise the destination
                // is joined on with "/".
                selectedEntries.Add((entry, destination.Length > 0 ? destination + "/" + entryPath : entryPath));
            }

            return selectedEntries;
        }


    }
}
