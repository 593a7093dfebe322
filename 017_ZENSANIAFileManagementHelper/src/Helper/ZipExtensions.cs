using System.IO;
using System.IO.Compression;

namespace ZENSANIA.FileManagementHelper.Helper
{
    /// <summary>
    /// Entry helpers for <see cref="ZipArchive"/>: write a whole entry from bytes, copy an entry
    /// into a stream.
    /// </summary>
    public static class ZipExtensions
    {
        /// <summary>
        /// Adds an entry holding the given bytes; backslashes in the path become the zip separator
        /// '/'.
        /// </summary>
        public static void PutNextEntry(this ZipArchive archive, string pathInArchive, byte[] content)
        {
            var entry = archive.CreateEntry(pathInArchive.Replace('\\', '/'));

            using (var entryStream = entry.Open())
                entryStream.Write(content, 0, content.Length);
        }

        /// <summary>
        /// Copies the unpacked content of the entry into the stream at its current position.
        /// </summary>
        public static void Extract(this ZipArchiveEntry entry, Stream destination)
        {
            using (var entryStream = entry.Open())
                entryStream.CopyTo(destination);
        }
    }
}
