/*
 * Turns a stored template blob into document bytes. Uncompressed blobs pass through unchanged. A
 * compressed blob is written to a fresh temporary folder, extracted by launching WinRAR.exe, and
 * replaced by the first extracted file. Finding WinRAR.exe is a layered search that returns the
 * first file that exists: the configured path, then candidates built lazily from workbench anchors
 * around the application base and current directories, then the conventional WinRAR folder under
 * Program Files. A finally block always deletes the temporary folder, so no extracted files
 * outlive a call.
 */
using System.Buffers.Binary;

namespace NormeRex.G3.Trolley.Services.Export;

/// <summary>
/// Decodes G2 document blobs (plain or WinRAR-compressed when COMPRESSED=Y).
/// </summary>
internal static class G2ExcelTemplateBlobDecoder
{
    private const string WinRarExe = "WinRAR.exe";
    /// <summary>
    /// This is compared with the blob's first two bytes read little-endian; a match names the
    /// temporary archive .zip, and anything else gives .rar.
    /// </summary>
    private const ushort ZipMagic = 0x4B50;

    /// <summary>
    /// Only the letter Y counts as compressed, ignoring surrounding whitespace and case, so null,
    /// empty, "N" or "yes" all mean uncompressed.
    /// </summary>
    public static bool IsCompressedFlag(string? value) =>
        string.Equals(value?.Trim(), "Y", StringComparison.OrdinalIgnoreCase);

    public static bool TryDecode(
        byte[] rawData,
        bool isCompressed,
        out byte[] decoded,
        out string? error)
    {
        // decoded starts as the raw input, so on every failure path the caller gets the original
        // bytes back together with an error message.
        decoded = rawData;
        error = null;

        if (!isCompressed)
        {
            return true;
        }

        // This minimum also lets GuessArchiveExtension read its two-byte header without going out
        // of range.
        if (rawData.Length < 8)
        {
            error = "Compressed blob is too small for WinRAR";
            return false;
        }

        // A new GUID-named folder per call keeps repeated or concurrent decodes from sharing
        // archive or extraction files.
        var tempDirectory = Path.Combine(Path.GetTempPath(), "NormeRexG3", "templates", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(tempDirectory);

        var archivePath = Path.Combine(tempDirectory, "template" + GuessArchiveExtension(rawData));
        var extractPath = Path.Combine(tempDirectory, "extract");
        Directory.CreateDirectory(extractPath);

        try
        {
            File.WriteAllBytes(archivePath, rawData);

            var winRarPath = FindWinRarExecutable();
            if (winRarPath is null)
            {
                error = "WinRAR.exe not found — install WinRAR and set WinRarPath in user.settings.json";
                return false;
            }

            // The switches mean: x extracts with full paths, -o+ overwrites existing files, -y
            // answers yes to prompts and -inul suppresses messages. The trailing backslash marks
            // the destination as a folder, and any nonzero exit code is treated as failure.
            var startInfo = new System.Diagnostics.ProcessStartInfo
            {
                FileName = winRarPath,
                Arguments = $"x -o+ -inul -y \"{archivePath}\" \"{extractPath}\\\"",
                CreateNoWindow = true,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };

            using var process = System.Diagnostics.Process.Start(startInfo);
            if (process is null)
            {
                error = "Failed to start WinRAR.exe";
                return false;
            }

            process.WaitForExit();
            if (process.ExitCode != 0)
            {
                error = $"WinRAR extract exited with code {process.ExitCode}";
                return false;
            }

            var extractedFiles = Directory.GetFiles(extractPath, "*", SearchOption.AllDirectories);
            if (extractedFiles.Length == 0)
            {
                error = "WinRAR produced no extracted content";
                return false;
            }

            // When the archive holds several files, including files in subfolders, the one whose
            // full path sorts first ordinally, ignoring case, wins; for example extract\a.xlsx
            // comes before extract\b.xlsx.
            var primaryFile = extractedFiles
                .OrderBy(path => path, StringComparer.OrdinalIgnoreCase)
                .First();

            decoded = File.ReadAllBytes(primaryFile);
            return true;
        }
        catch (Exception ex)
        {
            error = ex.Message;
            return false;
        }
        finally
        {
            // Cleanup failures are swallowed so they cannot replace the method's real result or
            // error.
            try
            {
                Directory.Delete(tempDirectory, recursive: true);
            }
            catch
            {
                // best-effort cleanup
            }
        }
    }

    /// <summary>
    /// Returns the path of the first WinRAR.exe that exists, or null. The configured setting may
    /// point at the executable itself or at a folder that contains it; a setting that matches
    /// neither falls through to the searches below.
    /// </summary>
    private static string? FindWinRarExecutable()
    {
        var configured = PeldetecSettingsFile.GetWinRarPath();
        if (!string.IsNullOrWhiteSpace(configured))
        {
            var trimmed = configured.Trim();
            if (File.Exists(trimmed))
            {
                return Path.GetFullPath(trimmed);
            }

            if (Directory.Exists(trimmed))
            {
                var nested = Path.Combine(trimmed, WinRarExe);
                if (File.Exists(nested))
                {
                    return nested;
                }
            }
        }

        foreach (var root in new[] { AppDomain.CurrentDomain.BaseDirectory, Environment.CurrentDirectory })
        {
            if (string.IsNullOrWhiteSpace(root))
            {
                continue;
            }

            // Candidates are produced lazily, so the recursive scan at the end of each anchor runs
            // only when every cheaper candidate before it is missing.
            foreach (var candidate in GetWinRarLaunchCandidates(root))
            {
                var fullCandidatePath = Path.GetFullPath(candidate);
                if (File.Exists(fullCandidatePath))
                {
                    return fullCandidatePath;
                }
            }
        }

        foreach (var root in new[]
                 {
                     Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles),
                     Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86),
                 })
        {
            if (string.IsNullOrWhiteSpace(root))
            {
                continue;
            }

            var conventional = Path.Combine(root, "WinRAR", WinRarExe);
            if (File.Exists(conventional))
            {
                return conventional;
            }
        }

        return null;
    }

    /// <summary>
    /// WinRAR.exe sits in the workbench <c>WinRAR</c> folder (no dedicated submenu).
    /// </summary>
    private static IEnumerable<string> GetWinRarLaunchCandidates(string root)
    {
        // For each anchor this yields the legacy flat WinRAR folder paths first, then WinRAR.exe
        // directly in the workbench root, then every WinRAR.exe found anywhere beneath that root.
        foreach (var currentAnchor in EnumerateLaunchMenuAnchors(root))
        {
            foreach (var flatPath in LaunchMenuPaths.GetLegacyFlatPathCandidates(
                         currentAnchor,
                         LaunchMenuPaths.WinRarFolderName,
                         WinRarExe))
            {
                yield return flatPath;
            }

            var shortcutsDir = Path.Combine(currentAnchor, LaunchMenuPaths.ShortcutsFolderName);
            // The workbench root is the parent folder of the combined shortcuts path; when there
            // is no parent, the anchor contributes only its flat candidates.
            var workbenchRoot = Path.GetDirectoryName(shortcutsDir);
            if (string.IsNullOrEmpty(workbenchRoot))
            {
                continue;
            }

            // Root-level placement: workbench root, or anywhere under it.
            yield return Path.Combine(workbenchRoot, WinRarExe);

            foreach (var scannedPath in SafeEnumerateFiles(workbenchRoot, WinRarExe, SearchOption.AllDirectories))
            {
                yield return scannedPath;
            }
        }
    }

    /// <summary>Workbench roots that may contain a WinRAR folder, deduplicated.</summary>
    private static IEnumerable<string> EnumerateLaunchMenuAnchors(string root)
    {
        // Anchors are compared as full paths ignoring case, so the root, its parent and the mapped
        // paths are each yielded at most once even when they coincide.
        var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        static bool AddIfNew(HashSet<string> set, string? path, out string result)
        {
            result = string.Empty;
            if (string.IsNullOrWhiteSpace(path))
            {
                return false;
            }

            var full = Path.GetFullPath(path);
            if (!set.Add(full))
            {
                return false;
            }

            result = full;
            return true;
        }

        if (AddIfNew(seen, root, out var rootAnchor))
        {
            yield return rootAnchor;
        }

        var parent = Path.GetDirectoryName(root);
        if (AddIfNew(seen, parent, out var parentAnchor))
        {
            yield return parentAnchor;
        }

        // A display path on drive C is rebased onto the repository root. For C:\work\bench, the
        // three-character drive prefix is dropped, and RepoRoot\work\bench plus its parent become
        // extra anchors. Display paths on other drives add nothing.
        var displayPath = SourceControlWorkbench.GetDisplayPath(root) ?? root;
        if (displayPath.StartsWith("C:\\", StringComparison.OrdinalIgnoreCase)
            || displayPath.StartsWith("C:/", StringComparison.OrdinalIgnoreCase))
        {
            var relative = displayPath[3..].Replace('/', '\\');
            var mapped = Path.GetFullPath(Path.Combine(PathResolver.RepoRoot, relative));
            if (AddIfNew(seen, mapped, out var mappedAnchor))
            {
                yield return mappedAnchor;
            }

            if (AddIfNew(seen, Path.GetDirectoryName(mapped), out var mappedParentAnchor))
            {
                yield return mappedParentAnchor;
            }
        }
    }

    private static IEnumerable<string> SafeEnumerateFiles(
        string directory,
        string searchPattern,
        SearchOption searchOption)
    {
        if (!Directory.Exists(directory))
        {
            yield break;
        }

        // The results are gathered into an array inside the try because C# does not allow yield
        // return inside a try block that has a catch clause. A missing folder, an access denial or
        // an IO error yields nothing instead of throwing.
        string[] results;
        try
        {
            results = Directory.GetFiles(directory, searchPattern, searchOption);
        }
        catch (UnauthorizedAccessException)
        {
            yield break;
        }
        catch (IOException)
        {
            yield break;
        }

        foreach (var path in results)
        {
            yield return path;
        }
    }

    private static string GuessArchiveExtension(byte[] rawData)
    {
        if (BinaryPrimitives.ReadUInt16LittleEndian(rawData.AsSpan(0, 2)) == ZipMagic)
        {
            return ".zip";
        }

        return ".rar";
    }
}
