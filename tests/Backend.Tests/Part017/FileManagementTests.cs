/*
 * Exercises the archive and copy helpers on real files in a temp folder made per test instance and
 * deleted in Dispose. Compressor takes a mix of single files, whole folders and in-memory strings
 * and writes a zip, with or without a password. DeCompressor unpacks the zip whole or takes one
 * folder of it, and both classes report percent progress through a callback. Copier copies or
 * moves lists of files and refuses existing or locked destinations. FileAccessCheck reports
 * whether a file is locked or writable.
 */
using System.IO.Compression;
using System.Text;
using ZENSANIA.FileManagementHelper;
using ZENSANIA.FileManagementHelper.Model;

namespace Backend.Tests.Part017
{
    public class FileManagementTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own folder.
        /// </summary>
        private readonly string _dir = Directory.CreateTempSubdirectory("p017_").FullName;

        public void Dispose() => Directory.Delete(_dir, true);

        private string Write(string relative, string content)
        {
            var path = Path.Combine(_dir, relative);
            // Creates the parent folders, so callers can pass nested relative paths.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, content);
            return path;
        }

        [Theory]
        [InlineData(null)]
        [InlineData("geheim")]
        public void Compressed_files_folders_and_text_unpack_again(string password)
        {
            // The length is checked again after unpacking, to show the whole content survived the
            // round trip.
            var file = Write("src/db.bak", new string('x', 5000));
            Write("src/folder/a.txt", "A");
            Write("src/folder/sub/b.txt", "B");
            var zip = Path.Combine(_dir, "out", "archive.zip");
            var percents = new List<int>();

            // The unpacked paths below show the layout: the single file lands at the archive root,
            // the folder under its own name, and the string at its given path, with the backslash
            // turned into a folder.
            var result = Compressor.CompressToZipfile(new List<IFileToCompress>
            {
                new FileToCompress { FilePath = file },
                new DirectoryToCompress { DirectoryPath = Path.Combine(_dir, "src", "folder") },
                new StringToCompress { PathInArchive = "notes\\readme.txt", StringFileContent = "hällo" }
            }, zip, new CompressorSettings { ArchivePassword = password, OnPercentCompleted = p => percents.Add(p.Percent) });

            Assert.True(result.Successful);
            // The last progress report is 100, both for packing and for unpacking.
            Assert.Equal(100, percents.Last());
            var target = Path.Combine(_dir, "unpacked");
            var unpackPercents = new List<int>();
            Assert.True(DeCompressor.DecompressFile(zip, target, new DeCompressorSettings { ArchivePassword = password, OnPercentCompleted = p => unpackPercents.Add(p.Percent) }).Successful);
            Assert.Equal(100, unpackPercents.Last());
            Assert.Equal(5000, File.ReadAllText(Path.Combine(target, "db.bak")).Length);
            Assert.Equal("B", File.ReadAllText(Path.Combine(target, "folder", "sub", "b.txt")));
            // Reading as UTF-8 checks that the non-ASCII character survived in that encoding.
            Assert.Equal("hällo", File.ReadAllText(Path.Combine(target, "notes", "readme.txt"), Encoding.UTF8));

            // Only a protected archive can fail on a wrong password, and here that failure throws
            // rather than returning an unsuccessful result.
            if (password != null)
                Assert.ThrowsAny<Exception>(() => DeCompressor.DecompressFile(zip, Path.Combine(_dir, "x"), new DeCompressorSettings { ArchivePassword = "falsch" }));
        }

        [Fact]
        public void Relative_extraction_takes_only_the_selected_folder_into_the_destination_folder()
        {
            var zip = Path.Combine(_dir, "a.zip");
            Compressor.CompressToZipfile(new List<IFileToCompress>
            {
                new StringToCompress { PathInArchive = "db/2024/a.bak", StringFileContent = "1" },
                new StringToCompress { PathInArchive = "db/2024/a.log", StringFileContent = "2" },
                new StringToCompress { PathInArchive = "other/c.bak", StringFileContent = "3" }
            }, zip);
            var target = Path.Combine(_dir, "t");

            // ExtractRelative strips the PathInArchive prefix db and puts the rest under
            // PathInDestination. SearchMask is a regular expression, so db/2024/a.bak becomes
            // restore/2024/a.bak. The .log file is left out by the mask, and other/c.bak lies
            // outside db.
            DeCompressor.DecompressFile(zip, target, new DeCompressorSettings
            {
                ArchiveContentSelectorSettings = new ArchiveContentSelectorSettings
                {
                    ExtractRelative = true, PathInArchive = "db", PathInDestination = "restore", SearchMask = "\\.bak$"
                }
            });

            Assert.Equal(new[] { Path.Combine(target, "restore", "2024", "a.bak") }, Directory.GetFiles(target, "*", SearchOption.AllDirectories));
            // A known archive format that is not unpacked fails instead of passing as done.
            Assert.False(DeCompressor.DecompressFile(Write("c.rar", "r"), target, new DeCompressorSettings()).Successful);
        }

        [Fact]
        public void Move_into_directory_removes_sources_and_reports_progress()
        {
            var a = Write("a.mdf", new string('a', 3000));
            var b = Write("b.ldf", "log");
            var messages = new List<string>();

            // Each FileToCopy here names only a source, so every file keeps its name inside the
            // destination folder, and that folder is created as needed.
            var result = Copier.CopyMoveFiles(new List<FileToCopy> { new(a), new(b) }, Path.Combine(_dir, "dest", "db"),
                new CopyFilesSettings { RemoveSource = true, OnByteWritten = x => messages.Add(x.Message) });

            Assert.True(result.Successful);
            Assert.False(File.Exists(a) || File.Exists(b));
            Assert.Equal(3000, new FileInfo(Path.Combine(_dir, "dest", "db", "a.mdf")).Length);
            Assert.Equal("log", File.ReadAllText(Path.Combine(_dir, "dest", "db", "b.ldf")));
            // The progress messages name the file being written.
            Assert.Contains(messages, x => x.Contains("b.ldf"));
        }

        [Fact]
        public void Copy_refuses_existing_or_locked_destination_and_leaves_files_alone()
        {
            var source = Write("s.bak", "new");
            var destination = Write("d.bak", "old");

            // With Overwrite false and an existing destination, the copy fails and leaves both
            // files untouched.
            Assert.False(Copier.CopyMoveFiles(new List<FileToCopy> { new(source, destination) }, new CopyFileSettings { Overwrite = false }).Successful);

            // FileShare.None holds an exclusive lock on the destination until this block ends.
            using (new FileStream(destination, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
            {
                Assert.True(FileAccessCheck.IsFileLocked(destination));
                // Even with RemoveSource set, a locked destination makes the copy fail, and the
                // source is kept.
                Assert.False(Copier.CopyMoveFiles(new List<FileToCopy> { new(source, destination) }, new CopyFileSettings { RemoveSource = true }).Successful);
            }

            Assert.Equal("old", File.ReadAllText(destination));
            Assert.True(File.Exists(source));
            // Once the stream is closed the lock is gone, and the default settings then overwrite
            // the existing destination.
            Assert.True(FileAccessCheck.IsFileWritable(destination));
            Assert.True(Copier.CopyMoveFiles(new List<FileToCopy> { new(source, destination) }, new CopyFileSettings()).Successful);
            Assert.Equal("new", File.ReadAllText(destination));
        }
    }
}
