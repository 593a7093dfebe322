/*
 * Runs the import service against a workbench that a real export from ExportServiceTests prepared
 * and whose checkout was then committed and pushed. The server layer's save and the preview dialog
 * are in-test classes. Importer records which scripts it was given and returns index entries for
 * them, and SelectAllDialog records the preview and either selects everything or cancels. The
 * tests cover a successful import with changed and new files, refusal on uncommitted work, a
 * cancelled preview, and the real server layer stopping at the missing script compiler.
 */
#nullable enable
using System.Text;
using NormeRex.G3.Trolley.Services.Database;
using NormeRex.G3.Trolley.Services.Git;
using NormeRex.G3.Trolley.Services.Import;
using NormeRex.G3.Trolley.Services.Workbench;
using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.NormeRex.Business.Contracts.Services;
using ZENSANIA.NormeRex.Common.CommonTypes.ScriptBaseClasses;
using ZENSANIA.NormeRex.Common.DataTransferObjects.CustomScripts;

namespace Backend.Tests.Part014;

/// <summary>
/// Import from a workbench that a real export prepared; the server layer's save comes in through
/// the program's own importer interface.
/// </summary>
public class ImportServiceTests
{
    /// <summary>
    /// A script the export did not produce, so the import preview lists it as new.
    /// </summary>
    private const string NewScriptPath = "src/Calc/Discount/Discount.cs";

    [Fact]
    public async Task Import_SavesChangedScriptsAndMergesIndex()
    {
        using var repos = new GitTestRepos();
        var (workbench, exe, customerScripts) = await ExportedWorkbench(repos);
        // Edits the exported script and adds a new script and a non-script file before committing,
        // so the preview should show one changed and two new items.
        File.WriteAllText(Path.Combine(customerScripts, ExportServiceTests.ScriptPath), "// price v3");
        Directory.CreateDirectory(Path.Combine(customerScripts, "src/Calc/Discount"));
        File.WriteAllText(Path.Combine(customerScripts, NewScriptPath), "// discount");
        File.WriteAllText(Path.Combine(customerScripts, "src/Calc/Discount/notes.md"), "# Discount");
        CommitAndPush(customerScripts);
        var dialog = new SelectAllDialog();
        var importer = new Importer();

        ImportResult result = await CreateService(importer, dialog).RunImportAsync(new ImportRequest(workbench, "Server=localhost;Database=G3", ExportServiceTests.User, exe));

        Assert.True(result.Success, string.Join(Environment.NewLine, result.LogLines));
        Assert.Equal(ImportFileChangeKind.Changed, dialog.Items.Single(item => item.RelativePath == ExportServiceTests.ScriptPath).ChangeKind);
        Assert.Equal(ImportFileChangeKind.New, dialog.Items.Single(item => item.RelativePath == NewScriptPath).ChangeKind);
        // notes.md is previewed as new, but the Importer fake only records .cs files, so it is not
        // among the saved scripts.
        Assert.Equal(ImportFileChangeKind.New, dialog.Items.Single(item => item.RelativePath.EndsWith("notes.md")).ChangeKind);
        // Only the two .cs files are saved; once sorted, the Discount path comes before the
        // PriceScript path.
        Assert.Equal(new[] { NewScriptPath, ExportServiceTests.ScriptPath }, importer.SavedScripts.Order());
        ScriptCheckoutIndex index = ScriptCheckoutIndex.Read(File.ReadAllBytes(Path.Combine(customerScripts, "scripts.index.json")));
        // The index now carries the hash of v3, which comes from the importer's returned index
        // JSON merged into scripts.index.json.
        Assert.Equal(ScriptCheckoutIndex.ComputeContentHash(Encoding.UTF8.GetBytes("// price v3")), index.FindByRelativePath(ExportServiceTests.ScriptPath)!.HashCode);
        Assert.NotNull(index.FindByRelativePath(NewScriptPath));
        Assert.Contains(result.LogLines, line => line.Contains("Saved 2 changed script(s)"));
    }

    [Fact]
    public async Task Import_RefusesUncommittedWork()
    {
        using var repos = new GitTestRepos();
        var (workbench, exe, customerScripts) = await ExportedWorkbench(repos);
        // Written but not committed, so the import must refuse before anything is saved.
        File.WriteAllText(Path.Combine(customerScripts, ExportServiceTests.ScriptPath), "// uncommitted");
        var importer = new Importer();

        ImportResult result = await CreateService(importer, new SelectAllDialog()).RunImportAsync(new ImportRequest(workbench, "Server=localhost;Database=G3", ExportServiceTests.User, exe));

        Assert.False(result.Success);
        Assert.Contains(result.LogLines, line => line.Contains("uncommitted changes"));
        Assert.Empty(importer.SavedScripts);
    }

    [Fact]
    public async Task Import_CancelledPreviewSavesNothing()
    {
        using var repos = new GitTestRepos();
        var (workbench, exe, _) = await ExportedWorkbench(repos);
        var importer = new Importer();

        // With Cancel set, the dialog returns null, which should end the import with the
        // cancellation line last and nothing saved.
        ImportResult result = await CreateService(importer, new SelectAllDialog { Cancel = true }).RunImportAsync(new ImportRequest(workbench, "Server=localhost;Database=G3", ExportServiceTests.User, exe));

        Assert.False(result.Success);
        Assert.Equal("Import cancelled.", result.LogLines[^1]);
        Assert.Empty(importer.SavedScripts);
    }

    [Fact]
    public async Task Import_WithRealServerLayerStopsAtMissingScriptCompiler()
    {
        using var repos = new GitTestRepos();
        var (workbench, exe, _) = await ExportedWorkbench(repos);
        var gitCli = new GitCli();
        // Uses the real importer and the real pre-check together with the fake database and
        // dialog; the missing compiler stops the run.
        var service = new ImportService(
            new ExportServiceTests.G3Database(),
            new CheckoutFileReader(),
            new NormeRexChangedScriptImporter(),
            new CustomerScriptRepositoryGitGuard(gitCli),
            new ImportPreviewBuilder(new NormeRexImportExternalDebugPreCheck()),
            new SelectAllDialog());

        ImportResult result = await service.RunImportAsync(new ImportRequest(workbench, "Server=localhost;Database=G3", ExportServiceTests.User, exe));

        Assert.False(result.Success);
        Assert.StartsWith("Import aborted: The NormeRex script compiler is not installed", result.LogLines[^1]);
    }

    private static async Task<(string Workbench, string Exe, string CustomerScripts)> ExportedWorkbench(GitTestRepos repos)
    {
        var (workbench, customerUrl, exe) = ExportServiceTests.CreateWorkbench(repos);
        // The export's success is asserted here, so a broken export fails in setup rather than
        // inside an import assertion.
        var export = await ExportServiceTests.CreateService(new ExportServiceTests.RecordingChangeDialog())
            .RunWorkspacePreparationAsync(ExportServiceTests.Request(workbench, exe, customerUrl));
        Assert.True(export.Success);
        string customerScripts = WorkbenchLayout.CustomerScriptsPath(workbench);
        // Commit and push so the checkout starts clean and its session branch exists in the
        // customer repository.
        CommitAndPush(customerScripts);
        return (workbench, exe, customerScripts);
    }

    private static void CommitAndPush(string repository)
    {
        GitTestRepos.Git(repository, "add", "-A");
        GitTestRepos.Git(repository, "commit", "-q", "-m", "edit");
        // -u origin HEAD pushes the current session branch under its own name and sets it as the
        // upstream.
        GitTestRepos.Git(repository, "push", "-q", "-u", "origin", "HEAD");
    }

    private static ImportService CreateService(INormeRexChangedScriptImporter importer, IImportPreviewDialog dialog)
    {
        // Same wiring as the real service, except that the mock pre-check is used, so no script
        // compiler is needed.
        var gitCli = new GitCli();
        return new ImportService(
            new ExportServiceTests.G3Database(),
            new CheckoutFileReader(),
            importer,
            new CustomerScriptRepositoryGitGuard(gitCli),
            new ImportPreviewBuilder(new MockImportExternalDebugPreCheck()),
            dialog);
    }

    /// <summary>
    /// The server layer's save: it reports every submitted script and returns their new index entries.
    /// </summary>
    private sealed class Importer : INormeRexChangedScriptImporter
    {
        public List<string> SavedScripts { get; } = [];

        public Result<ImportChangedScriptsResult> ImportChangedScripts(string connectionString, G3User selectedUser, string normeRexExecutablePath, IReadOnlyList<ScriptCheckoutFile> checkoutFiles, bool saveChangedScripts = true)
        {
            var index = new ScriptCheckoutIndex();
            var result = new ImportChangedScriptsResult();
            // Only .cs files are recorded and get an index entry. Each entry's hash is computed
            // from the submitted content, so it matches what was committed.
            foreach (ScriptCheckoutFile file in checkoutFiles.Where(file => file.RelativePath.EndsWith(".cs")))
            {
                SavedScripts.Add(file.RelativePath);
                // Each saved script is reported with the fixed type Calc and its file name as its
                // name.
                result.ChangedScripts.Add(new CustomScriptDto { Type = "Calc", Name = Path.GetFileNameWithoutExtension(file.RelativePath) });
                index.Scripts.Add(new ScriptCheckoutIndexEntry { RelativePath = file.RelativePath, HashCode = ScriptCheckoutIndex.ComputeContentHash(file.Content), Extension = ".cs" });
            }

            // Returned as JSON bytes, which the service merges into the checkout index.
            result.UpdatedScriptIndexJson = Encoding.UTF8.GetBytes(index.ToJson());
            return new Ok<ImportChangedScriptsResult>(result);
        }
    }

    private sealed class SelectAllDialog : IImportPreviewDialog
    {
        public bool Cancel { get; init; }

        /// <summary>
        /// Empty until ShowAsync is called; the tests read it afterwards.
        /// </summary>
        public IReadOnlyList<ImportPreviewItem> Items { get; private set; } = [];

        /// <summary>
        /// Returning null signals a cancelled preview; otherwise every offered path is selected.
        /// </summary>
        public Task<IReadOnlyList<string>?> ShowAsync(IReadOnlyList<ImportPreviewItem> items, string customerScriptsCheckoutPath, CancellationToken cancellationToken = default)
        {
            Items = items;
            return Task.FromResult<IReadOnlyList<string>?>(Cancel ? null : items.Select(item => item.RelativePath).ToList());
        }
    }
}
