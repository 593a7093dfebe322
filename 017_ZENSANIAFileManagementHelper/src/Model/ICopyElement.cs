/*
 * Describes copy jobs for a single file or a whole directory tree. Each job exposes a destination,
 * an element count and a total byte size, which the constructors fill in from disk.
 */
using System.IO;
using System.Linq;

namespace ZENSANIA.FileManagementHelper.Model
{
    public interface ICopyElement
    {
        string Destination { get; set; }
        int ElementCount { get; set; }
        long Size { get; set; }
    }

    public class DirectoryToCopy : ICopyElement
    {
        public string Destination { get; set; }
        public int ElementCount { get; set; }
        public long Size { get; set; }
        public string SourceDirectory { get; set; }

        /// <summary>
        /// Size and ElementCount stay 0 when the directory is null or missing. Otherwise they cover
        /// all files recursively: files of 10 and 20 bytes give Size 30 and ElementCount 2.
        /// Destination is left for the caller to set.
        /// </summary>
        public DirectoryToCopy(string sourceDirectory = null)
        {
            SourceDirectory = sourceDirectory;

            if (Directory.Exists(SourceDirectory))
            {
                var files = Directory.GetFiles(SourceDirectory, "*.*", System.IO.SearchOption.AllDirectories);
                Size = files?.Sum(x => new FileInfo(x).Length) ?? 0;
                ElementCount = files?.Length ?? 0;
            }
        }
    }

    public class FileToCopy : ICopyElement
    {
        public string Destination { get; set; }
        public int ElementCount { get; set; }
        public long Size { get; set; }
        public string SourcePath { get; set; }

        /// <summary>
        /// A blank or missing source file leaves Size and ElementCount at 0; an existing one gives
        /// its length and a count of 1.
        /// </summary>
        public FileToCopy(string sourcePath = null, string destination = null)
        {
            SourcePath = sourcePath;
            Destination = destination;

            if (!string.IsNullOrWhiteSpace(SourcePath))
                if (File.Exists(SourcePath))
                {
                    Size = new FileInfo(SourcePath).Length;
                    ElementCount = 1;
                }
        }
    }
}
