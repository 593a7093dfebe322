/*
 * Checks how DestinationPath splits a path into folder, file name and extension, and when it
 * counts a path as a network path. It also checks that Configuration.CreateCopy renames the
 * configuration and gives it and its nested items new ids. It keeps the same objects while doing
 * so. Path.Combine keeps separators native, so the expectations hold on any platform.
 */
using ZENSANIA.DatabaseManager.Contracts.Model;

namespace Backend.Tests.Part003
{
    /// <summary>
    /// Parsing destination paths and copying a configuration.
    /// </summary>
    public class ContractsTests
    {
        [Fact]
        public void Destination_paths_parse_into_folder_name_and_extension()
        {
            // For a path with an extension, FilePath is the containing folder, FileName has no
            // extension, and Name has it: "shop" plus ".bak" gives "shop.bak".
            var file = new DestinationPath(Path.Combine("/backups", "2024", "shop.bak"));
            Assert.Equal(Path.Combine("/backups", "2024"), file.FilePath);
            Assert.Equal("shop", file.FileName);
            Assert.Equal(".bak", file.FileExtension);
            Assert.Equal("shop.bak", file.Name);
            Assert.Equal(Path.Combine("/backups", "2024", "shop.bak"), file.FullPath);
            Assert.False(file.IsNetworkPath);

            // A path without an extension is treated as a folder, and its Name is the last
            // segment, "2024".
            var folder = new DestinationPath(Path.Combine("/backups", "2024"));
            Assert.Equal("2024", folder.Name);
            Assert.Equal(Path.Combine("/backups", "2024"), folder.FullPath);

            // A path that starts with two backslashes, like a UNC share, counts as a network path.
            Assert.True(new DestinationPath(@"\\fileserver\backup\shop.bak").IsNetworkPath);
        }

        [Fact]
        public void A_copied_configuration_gets_new_ids()
        {
            var connection = new SQLServerConnection { Name = "db01" };
            var destination = new DestinationPath("/backups") { Name = "Backups" };
            var configuration = new Configuration { Name = "Prod", SQLServerConnections = [connection], DestinationPaths = [destination] };
            // The three ids are captured before the copy so they can be compared afterwards.
            var ids = (configuration.Id, connection.Id, destination.Id);

            // The test checks the same configuration object afterwards, so CreateCopy changes it
            // in place.
            configuration.CreateCopy();

            Assert.Equal("Prod (Copy)", configuration.Name);
            Assert.NotEqual(ids.Item1, configuration.Id);
            Assert.NotEqual(ids.Item2, connection.Id);
            Assert.NotEqual(ids.Item3, destination.Id);
            // Looking up the new id returns the very same DestinationPath instance, so only ids
            // change and objects are not replaced.
            Assert.Same(destination, configuration.GetDestinationPathById(destination.Id));
        }
    }
}
