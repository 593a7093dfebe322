using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;

namespace ZENSANIA.DevExpressGenericDialogs.Helper;

/// <summary>
///     Use to generate the CrashReport archive.
/// </summary>
public class ArchiveHelper : IDisposable
{
    /// <summary>
    ///     The password of the archive.
    /// </summary>
    public string ArchivePassword { get; set; }

    /// <summary>
    ///     The memory stream of the archive.
    /// </summary>
    private MemoryStream MemoryStream { get; set; }

    /// <summary>
    ///     The archive instance.
    /// </summary>
    private ZipArchive Archive { get; set; }

    /// <summary>
    ///      The application title. 
    /// </summary>
    private string ApplicationName { get; set; }

    /// <summary>
    ///     Internal log.
    /// </summary>
    private string Log { get; set; }

    /// <summary>
    ///     A constructor for the CrashReport archive.
    /// </summary>
    /// <param name="applicationName">The application name.</param>
    public ArchiveHelper(string applicationName)
    {
        ApplicationName = applicationName;
        MemoryStream = new MemoryStream();
        // The archive lives in memory in Create mode; nothing is written to disk until
        // CloseAndSaveArchive.
        Archive = new ZipArchive(MemoryStream, ZipArchiveMode.Create)
        {
            Comment = @"Application Error Report"
        };
    }

    /// <summary>
    ///     Put any string in archive as .txt file. 
    /// </summary>
    /// <param name="text">The text content.</param>
    /// <param name="filename">The name without extension.</param>
    /// <param name="additionalDirectorys">Directory to put archive file.</param>
    public void PutTextfileInArchive(string text, string filename, string additionalDirectorys = null)
    {
        // Empty or whitespace text creates no entry at all.
        if (string.IsNullOrWhiteSpace(text)) { return; }

        // Entries are named relative to the archive root; with a directory, 'logs' and 'app' give
        // logs\app.txt.
        var zipArchiveEntry = Archive.CreateEntry(!string.IsNullOrWhiteSpace(additionalDirectorys) ? Path.Combine(additionalDirectorys, filename + ".txt") : filename + ".txt");

        var memoryStream = new MemoryStream();
        using (StreamWriter writer = new StreamWriter(memoryStream))
        {
            writer.Write(text);
            writer.Flush();

            byte[] content = memoryStream.ToArray();

            using (var destination = zipArchiveEntry.Open())
            {
                destination.Write(content, 0, content.Length);
            }
        }

        // Disposing the StreamWriter already closes this stream, so this second disposal has no
        // further effect.
        memoryStream.Dispose();
    }

    /// <summary>
    ///     Put a <see cref="Bitmap"/> to the report archive.
    /// </summary>
    /// <param name="bitmap">The <see cref="Bitmap"/>.</param>
    /// <param name="filenameWithoutExtension">The filename without extension.</param>
    public void PutBitmapInArchive(Bitmap bitmap, string filenameWithoutExtension)
    {
        var bitmapInArchive = Archive.CreateEntry($"{filenameWithoutExtension}.png");

        byte[] content;
        using (var ms = new MemoryStream())
        {
            bitmap.Save(ms, ImageFormat.Png);
            content = ms.ToArray();
        }

        using (var destination = bitmapInArchive.Open())
        {
            destination.Write(content, 0, content.Length);
        }
    }

    /// <summary>
    ///     Put a <see cref="Exception"/> to the report archive.
    /// </summary>
    /// <param name="exception">The <see cref="Exception"/> content.</param>
    /// <param name="filenameWithoutExtension">The filename without extension.</param>
    public void PutExceptionInArchive(Exception exception, string filenameWithoutExtension = "Exception")
    {
        var exceptionLog = exception.GetExceptionLog();
        PutTextfileInArchive(exceptionLog, filenameWithoutExtension);
    }

    /// <summary>
    ///     Put a file in the report archive from a source file.
    /// </summary>
    /// <param name="completeFilePath">The file path of the source.</param>
    /// <param name="divergentFileName">The name in the archive of the file.</param>
    public void PutFileInArchive(string completeFilePath, string divergentFileName = null)
    {
        try
        {
            // Failures are collected in Log instead of thrown, so one unreadable file does not
            // stop the report; a failed read may still leave an empty entry created before it.
            var logInArchive = Archive.CreateEntry(divergentFileName ?? Path.GetFileName(completeFilePath));
            var content = File.ReadAllBytes(completeFilePath);
            using (var destination = logInArchive.Open())
            {
                destination.Write(content, 0, content.Length);
            }
        }
        catch (Exception exception)
        {
            Log += $"Error adding file {completeFilePath} :{exception.Message}";
        }
    }

    /// <summary>
    ///     Closes the report archive, saves it in the current users temp dir. 
    /// </summary>
    /// <param name="openFolderAfter">defines wheter the folder gets opened on close.</param>
    public string CloseAndSaveArchive(bool openFolderAfter, string customFileName = null)
    {
        // The collected error log is added first, because entries can no longer be created after
        // the archive is disposed.
        if (Log != null)
        {
            PutTextfileInArchive(Log, "Log");
        }

        // The zip central directory is written to MemoryStream only on disposal, so this must
        // happen before ToArray.
        Archive.Dispose();

        // With the default name, a report closed in the same second as a previous one overwrites
        // it.
        var filename = customFileName ?? $"CrashReport_{DateTime.Now:yyyy-MM-dd_HH-mm-ss}.zip";

        var outputPath = Path.Combine(Path.GetTempPath(), ApplicationName ?? "CrashReport");
        if (!Directory.Exists(outputPath))
        {
            Directory.CreateDirectory(outputPath);
        }

        var fileWithPath = Path.Combine(outputPath, filename);
        File.WriteAllBytes(fileWithPath, MemoryStream.ToArray());

        if (openFolderAfter && OperatingSystem.IsWindows())
        {
            // Shell execution is needed to open a folder path in the file explorer.
            Process.Start(new ProcessStartInfo(outputPath) { UseShellExecute = true });
        }

        return fileWithPath;
    }

    /// <summary>
    ///     Dispose the archive content.
    /// </summary>
    public void Dispose()
    {
        // Disposing the archive again after CloseAndSaveArchive has no further effect.
        Archive.Dispose();
        MemoryStream.Dispose();
    }
}
