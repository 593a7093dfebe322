/*
 * Runs DatabaseManagerService with a real FileDirectoryService over a temp folder. A scan of a
 * destination returns one flat ManagedFile list, in which a root entry, folders and files are
 * linked through ParentFolder ids. A missing destination does not fail the call: it becomes an
 * error entry and an exception in the errors map, keyed by its path. Creating a folder and
 * deleting a file work on paths inside a destination.
 */
using ZENSANIA.DatabaseManager.Contracts.Model;
using ZENSANIA.DatabaseManager.SqlWorker;
using ZENSANIA.DatabaseManager.SqlWorker.Services;

namespace Backend.Tests.Part004
{
    /// <summary>
    /// Scanning backup folders, creating a folder and deleting a file through the back end service.
    /// </summary>
    public class FileDirectoryServiceTests : IDisposable
    {
        private readonly string _folder = Directory.CreateTempSubdirectory("dbm-files").FullName;

        public void Dispose() => Directory.Delete(_folder, true);

        [Fact]
        public void Scan_lists_backup_files_below_the_destination_and_skips_other_files()
        {
            // The layout mixes backup files, a ".txt" file and a file without an extension, across
            // the top level and one subfolder.
            Directory.CreateDirectory(Path.Combine(_folder, "2024"));
            File.WriteAllText(Path.Combine(_folder, "shop.bak"), "1234");
            File.WriteAllText(Path.Combine(_folder, "notes.txt"), "x");
            File.WriteAllText(Path.Combine(_folder, "2024", "shop.inbak"), "12");
            File.WriteAllText(Path.Combine(_folder, "2024", "noextension"), "1");
            var configuration = new Configuration { DestinationPaths = [new DestinationPath(_folder) { Name = "Backups" }] };

            // The second out value is not needed here and is discarded.
            var result = new DatabaseManagerService(new FileDirectoryService()).LoadFilesForPaths(configuration, out var files, out _, out var errors);

            Assert.True(result.Successful);
            // When every destination exists, the errors map is null and not an empty map.
            Assert.Null(errors);
            var root = Assert.Single(files, f => f.Type == ManagedFileType.Root);
            Assert.Equal("Backups", root.FileName);
            var folder = Assert.Single(files, f => f.Type == ManagedFileType.Folder);
            // Folders point at the root through ParentFolder equal to the root's FileId.
            Assert.Equal(root.FileId, folder.ParentFolder);
            // "notes.txt" is left out but "noextension" is listed, so files without an extension
            // are kept; Extension includes the dot and adds nothing for the file without one.
            Assert.Equal(["noextension", "shop.bak", "shop.inbak"], files.Where(f => f.Type == ManagedFileType.File).Select(f => f.FileName + f.Extension).Order());
            var bak = files.Single(f => f.Extension == ".bak");
            // FileSize is the byte count: "1234" is written as 4 bytes.
            Assert.Equal(4, bak.FileSize);
            // GetCompletePath rebuilds the full path from the entry's folder, name and extension.
            Assert.Equal(Path.Combine(_folder, "shop.bak"), bak.GetCompletePath());
        }

        [Fact]
        public async Task A_missing_destination_comes_back_as_error_entry_and_error()
        {
            var missing = Path.Combine(_folder, "gone");
            var configuration = new Configuration { DestinationPaths = [new DestinationPath(missing) { Name = "Gone" }] };

            // The async variant returns the same four results as a tuple instead of through out
            // parameters.
            var (result, files, _, errors) = await new DatabaseManagerService(new FileDirectoryService()).LoadFilesForPathsAsync(configuration);

            // The call still succeeds: the failure shows as an Error entry named "Gone(" and so
            // on, and as the DirectoryNotFoundException stored under the missing path.
            Assert.True(result.Successful);
            Assert.Contains(files, f => f.Type == ManagedFileType.Error && f.FileName.StartsWith("Gone("));
            Assert.IsType<DirectoryNotFoundException>(errors[missing]);
        }

        [Fact]
        public void Create_directory_and_delete_file_work_inside_the_destination()
        {
            var service = new DatabaseManagerService(new FileDirectoryService());
            var destination = new DestinationPath(_folder);
            var file = Path.Combine(_folder, "old.bak");
            File.WriteAllText(file, "x");

            // The new folder "Archive" is created directly under the destination.
            Assert.True(service.CreateDirectory(destination, "Archive").Successful);
            Assert.True(service.DeleteFile(destination, new ManagedFile(file) { Type = ManagedFileType.File }).Successful);

            Assert.True(Directory.Exists(Path.Combine(_folder, "Archive")));
            Assert.False(File.Exists(file));
            // An entry typed Folder, for an "Archive/sub" path that was never created, is refused
            // by DeleteFile with a failed result.
            var failed = service.DeleteFile(destination, new ManagedFile { PathToFile = Path.Combine(_folder, "Archive", "sub"), FileName = "sub", Type = ManagedFileType.Folder });
            Assert.False(failed.Successful);
        }
    }
}
