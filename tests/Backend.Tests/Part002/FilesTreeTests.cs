/*
 * Creates a small backup folder tree on disk and scans each destination with the back end client.
 * It then passes the combined file list to the tree view model and checks the nodes it builds. The
 * tree matches files to destinations only through the configuration in its private
 * _loadingConfiguration field. That field is therefore set before ManagedFiles is assigned, and
 * the nodes are read after Cleanup. One destination exists and one was never created, so the tree
 * has one normal root and one error node.
 */
using System.Collections.ObjectModel;
using System.Reflection;
using ZENSANIA.DatabaseManager.Contracts.Model;
using ZENSANIA.DatabaseManager.Helper;
using ZENSANIA.DatabaseManager.ViewModel;

namespace Backend.Tests.Part002;

/// <summary>
/// The backup-folders tree built from a real scan of the destination paths. The load hands its
/// results over through the WPF dispatcher, so the test names the configuration being loaded.
/// </summary>
public class FilesTreeTests : IDisposable
{
    /// <summary>
    /// xUnit creates a new class instance for each test, so each test gets its own temp folder, and
    /// Dispose deletes it with everything in it.
    /// </summary>
    private readonly string _folder = Directory.CreateTempSubdirectory("dbm-tree").FullName;

    public void Dispose() => Directory.Delete(_folder, true);

    [Fact]
    public async Task A_scan_shows_each_root_with_its_folders_and_files_and_a_missing_root_as_error()
    {
        // The layout is one backup at the top level and a "2024" subfolder holding two more files,
        // giving two levels of child nodes.
        Directory.CreateDirectory(Path.Combine(_folder, "2024"));
        File.WriteAllText(Path.Combine(_folder, "shop.bak"), "1");
        File.WriteAllText(Path.Combine(_folder, "2024", "shop.inbak"), "1");
        File.WriteAllText(Path.Combine(_folder, "2024", "old.zip"), "1");
        // The second destination points at a "gone" folder that is never created; the scan turns
        // it into the error node checked at the end.
        var configuration = new Configuration
        {
            DestinationPaths = [new DestinationPath(_folder) { Name = "Backups" }, new DestinationPath(Path.Combine(_folder, "gone")) { Name = "Gone" }]
        };
        // The composition root is configured before any BackendClient is created.
        AppCompositionRoot.Configure();
        var files = new List<ManagedFile>();
        foreach (var path in configuration.DestinationPaths)
        {
            // Each destination is scanned on its own, and even the missing one must return a
            // successful result, so a missing folder is reported as an entry in scan.Files and not
            // as a failed call.
            var (result, scan) = await new BackendClient().LoadFilesForDestinationPathAsync(configuration, path);
            Assert.True(result.Successful);
            files.AddRange(scan.Files);
        }

        var tree = new FilesTreeViewModel();
        // The field is found by its name as a string, so renaming the field in the view model
        // makes this lookup return null and the test throw.
        typeof(FilesTreeViewModel).GetField("_loadingConfiguration", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(tree, configuration);
        tree.ManagedFiles = new ObservableCollection<ManagedFile>(files);
        tree.Cleanup();

        Assert.Equal(2, tree.Nodes.Count);
        var root = tree.Nodes[0];
        Assert.Equal(("Backups", ManagedFileType.Root), (root.File.FileName, root.File.Type));
        // The folder "2024" is expected before "shop.bak" without any sorting, so the test fixes
        // the order of the root's children.
        Assert.Equal(["2024", "shop.bak"], root.Children.Select(n => n.File.FileName + n.File.Extension));
        // The order of files inside the subfolder is not fixed by the test, so both lists are
        // compared after Order().
        Assert.Equal(["old.zip", "shop.inbak"], root.Children[0].Children.Select(n => n.File.FileName + n.File.Extension).Order());
        Assert.Equal(ManagedFileType.Error, tree.Nodes[1].File.Type);
        // The error node's name is the destination's configured name followed by an opening
        // parenthesis.
        Assert.StartsWith("Gone(", tree.Nodes[1].File.FileName);
    }
}
