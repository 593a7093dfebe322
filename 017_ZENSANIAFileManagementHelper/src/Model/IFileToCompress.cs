/*
 * Sources to place in an archive: raw bytes, a string, a file on disk or a directory, each
 * carrying the PathInArchive where its content goes inside the archive.
 */
namespace ZENSANIA.FileManagementHelper.Model
{
    public interface IFileToCompress
    {
        string PathInArchive { get; set; }
    }

    public class ByteArrayToCompress : IFileToCompress
    {
        public byte[] FileContent { get; set; }
        public string PathInArchive { get; set; }
    }

    public class DirectoryToCompress : IFileToCompress
    {
        public string DirectoryPath { get; set; }
        public string PathInArchive { get; set; }
    }

    public class FileToCompress : IFileToCompress
    {
        public string FilePath { get; set; }

        public string PathInArchive { get; set; }

        public FileToCompress()
        {
        }
    }

    public class StringToCompress : IFileToCompress
    {
        public string PathInArchive { get; set; }
        public string StringFileContent { get; set; }
    }
}
