/*
 * Builds the help site into a temp folder. It copies the mermaid script and the top-level PNG
 * images from Help/user, then renders each top-level Markdown page there to HTML. The folder is
 * cached for the whole process in static fields guarded by a lock. The cache is keyed by the
 * latest write time of any file under Help/user. A later call returns the cached folder while that
 * folder still exists and no source file is newer. Each rebuild writes to a new folder named by a
 * GUID, so a folder returned earlier is never overwritten.
 */
using System.IO;
using System.Text;

namespace NormeRex.G3.Trolley.Services.Help;

public sealed class HelpSitePublisher
{
    public const string VirtualHostName = "trolley.help";

    public const string IntroductionUrl = "https://" + VirtualHostName + "/" + HelpHtmlRenderer.IntroductionHtmlFileName;

    private static readonly object CacheLock = new();
    private static string? _cachedSiteDirectory;
    private static DateTime _cachedSourceTimestamp;

    public string PublishSite()
    {
        var sourceUserDir = Path.Combine(AppContext.BaseDirectory, "Help", "user");
        if (!Directory.Exists(sourceUserDir))
        {
            throw new DirectoryNotFoundException("User guide not found: " + sourceUserDir);
        }

        // The scan runs before the lock is taken, so the file system is not read while the lock is
        // held.
        var latestSourceWrite = GetLatestWriteTimeUtc(sourceUserDir);

        lock (CacheLock)
        {
            // Using >= means that unchanged sources reuse the cached folder. If the temp folder
            // was deleted, the site is rebuilt.
            if (_cachedSiteDirectory is not null
                && Directory.Exists(_cachedSiteDirectory)
                && _cachedSourceTimestamp >= latestSourceWrite)
            {
                return _cachedSiteDirectory;
            }
        }

        // The build runs outside the lock, so two callers can both build at the same time.
        // Whichever stores its result last becomes the cached folder.
        var outputDir = Path.Combine(
            Path.GetTempPath(),
            "NormeRex.G3.Trolley",
            "help-site",
            Guid.NewGuid().ToString("N"));

        Directory.CreateDirectory(outputDir);

        CopyMermaidScript(outputDir);
        CopyImages(sourceUserDir, outputDir);
        RenderMarkdownPages(sourceUserDir, outputDir);

        lock (CacheLock)
        {
            _cachedSiteDirectory = outputDir;
            _cachedSourceTimestamp = latestSourceWrite;
        }

        return outputDir;
    }

    private static void CopyMermaidScript(string outputDir)
    {
        var scriptPath = Path.Combine(AppContext.BaseDirectory, "Help", "mermaid.min.js");
        if (!File.Exists(scriptPath))
        {
            throw new FileNotFoundException("Mermaid script not found.", scriptPath);
        }

        File.Copy(scriptPath, Path.Combine(outputDir, "mermaid.min.js"), overwrite: true);
    }

    private static void CopyImages(string sourceUserDir, string outputDir)
    {
        // Only PNG files directly in the folder are copied, although the timestamp scan also looks
        // in subfolders.
        foreach (var imagePath in Directory.EnumerateFiles(sourceUserDir, "*.png"))
        {
            File.Copy(imagePath, Path.Combine(outputDir, Path.GetFileName(imagePath)), overwrite: true);
        }
    }

    private static void RenderMarkdownPages(string sourceUserDir, string outputDir)
    {
        foreach (var markdownPath in Directory.EnumerateFiles(sourceUserDir, "*.md"))
        {
            var markdown = File.ReadAllText(markdownPath);
            var baseName = Path.GetFileNameWithoutExtension(markdownPath);
            var title = ExtractTitle(markdown) ?? baseName;
            // The comparison ignores case. Every page except the introduction gets the back link.
            var isIntroduction = string.Equals(baseName, "introduction", StringComparison.OrdinalIgnoreCase);
            var html = HelpHtmlRenderer.RenderDocument(markdown, title, includeBackToIntroduction: !isIntroduction);
            var outputPath = Path.Combine(outputDir, baseName + ".html");
            File.WriteAllText(outputPath, html, Encoding.UTF8);
        }
    }

    /// <summary>
    /// Returns the text of the first line that starts with "# " after trimming. For example, "  #
    /// Getting started \r" gives "Getting started", because trimming also removes the \r left by
    /// CRLF line endings. Returns null when no such line exists, and the caller then falls back to
    /// the file name.
    /// </summary>
    private static string? ExtractTitle(string markdown)
    {
        foreach (var line in markdown.Split('\n'))
        {
            var trimmed = line.Trim();
            if (trimmed.StartsWith("# ", StringComparison.Ordinal))
            {
                return trimmed[2..].Trim();
            }
        }

        return null;
    }

    private static DateTime GetLatestWriteTimeUtc(string directory)
    {
        // An empty folder gives MinValue, so any cached timestamp passes the >= check.
        var latest = DateTime.MinValue;
        foreach (var file in Directory.EnumerateFiles(directory, "*", SearchOption.AllDirectories))
        {
            var candidate = File.GetLastWriteTimeUtc(file);
            if (candidate > latest)
            {
                latest = candidate;
            }
        }

        return latest;
    }
}
