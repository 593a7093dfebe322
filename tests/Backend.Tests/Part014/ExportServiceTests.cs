/*
 * Drives the export service end to end against local git repositories built by GitTestRepos. The
 * database, the server layer's script checkout and table scripting are replaced by in-test
 * classes. CreateWorkbench builds a workbench clone whose .gitmodules points at a tagged source
 * repository, paired with a customer script repository; Request and CreateService then assemble
 * the request and service for each test, optionally with the real checkout generator. The tests
 * cover a successful run, reruns on a dirty and then a committed checkout, a folder that is no
 * repository, a missing executable, a missing script compiler and parsing of git status porcelain
 * output.
 */
#nullable enable
using System.Text;
using Microsoft.SqlServer.Management.Smo;
using NormeRex.G3.Trolley.Services.Database;
using NormeRex.G3.Trolley.Services.Export;
using NormeRex.G3.Trolley.Services.Git;
using NormeRex.G3.Trolley.Services.Workbench;
using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.NormeRex.Common.CommonTypes.ScriptBaseClasses;

namespace Backend.Tests.Part014;

/// <summary>
/// Export to a workbench made of local git repositories; the G3 database and the server layer's
/// checkout come in through the program's own reader interfaces.
/// </summary>
public class ExportServiceTests
{
    /// <summary>
    /// One user shared by the fake database's user list and every request, so the selected user is
    /// one the database reports.
    /// </summary>
    internal static readonly G3User User = new(Guid.NewGuid(), "admin");
    /// <summary>
    /// The customer repository holds this path as v1 and the fake checkout writes v2, so an export
    /// shows it as changed.
    /// </summary>
    internal const string ScriptPath = "src/Calc/PriceScript/PriceScript.cs";

    [Fact]
    public async Task Export_PreparesWorkbenchAndWritesCheckoutOnSessionBranch()
    {
        using var repos = new GitTestRepos();
        var (workbench, customerUrl, exe) = CreateWorkbench(repos);
        var dialog = new RecordingChangeDialog();

        ExportResult result = await CreateService(dialog).RunWorkspacePreparationAsync(Request(workbench, exe, customerUrl));

        // The log lines serve as the failure message, so a failed run shows why it failed.
        Assert.True(result.Success, string.Join(Environment.NewLine, result.LogLines));
        string customerScripts = WorkbenchLayout.CustomerScriptsPath(workbench);
        // Each export works on a session branch whose name starts with trolley/.
        Assert.StartsWith("trolley/", GitTestRepos.Git(customerScripts, "branch", "--show-current").Trim());
        Assert.Equal("// price v2", File.ReadAllText(Path.Combine(customerScripts, ScriptPath)));
        ScriptCheckoutIndex index = ScriptCheckoutIndex.Read(File.ReadAllBytes(Path.Combine(customerScripts, "scripts.index.json")));
        Assert.Equal(ScriptPath, index.Scripts.Single().RelativePath);
        // The fake checkout's props file contains no such text, so this shows the start parameter
        // writer rewrote the file after the checkout was written.
        Assert.Contains("/CryptedStartParameters:", File.ReadAllText(Path.Combine(customerScripts, "src/Peldetec.Local.props")));
        // settings.json and extensions.json are not part of the fake checkout, so they come from
        // the workspace step.
        Assert.True(File.Exists(Path.Combine(workbench, ".vscode", "settings.json")));
        Assert.True(File.Exists(Path.Combine(workbench, ".vscode", "extensions.json")));
        Assert.True(File.Exists(Path.Combine(workbench, ReadOnlyDatabaseConnectionsWriter.FileName)));
        Assert.Equal("1.2.3.4", GitTestRepos.Git(WorkbenchLayout.NormeRexSourcePath(workbench), "describe", "--tags").Trim().Replace("release/v", ""));
        // The dialog lists script changes but not the index file that the checkout rewrites on
        // every run.
        Assert.Contains(dialog.Items!, item => item.RelativePath == ScriptPath && item.ChangeKind == ExportFileChangeKind.Changed);
        Assert.DoesNotContain(dialog.Items!, item => item.RelativePath == "scripts.index.json");
    }

    [Fact]
    public async Task Export_AgainStartsNewSessionBranchButRefusesUncommittedWork()
    {
        using var repos = new GitTestRepos();
        var (workbench, customerUrl, exe) = CreateWorkbench(repos);
        ExportService service = CreateService(new RecordingChangeDialog());
        Assert.True((await service.RunWorkspacePreparationAsync(Request(workbench, exe, customerUrl))).Success);
        string customerScripts = WorkbenchLayout.CustomerScriptsPath(workbench);
        string firstBranch = GitTestRepos.Git(customerScripts, "branch", "--show-current").Trim();

        // Right after the first export the checkout holds uncommitted files, so this run must be
        // refused.
        ExportResult dirty = await service.RunWorkspacePreparationAsync(Request(workbench, exe, customerUrl));
        GitTestRepos.Git(customerScripts, "add", "-A");
        GitTestRepos.Git(customerScripts, "commit", "-q", "-m", "export");
        // After the commit, a fresh export is allowed and switches to a new session branch.
        ExportResult again = await service.RunWorkspacePreparationAsync(Request(workbench, exe, customerUrl));

        Assert.False(dirty.Success);
        Assert.Contains(dirty.LogLines, line => line.Contains("uncommitted changes"));
        Assert.True(again.Success, string.Join(Environment.NewLine, again.LogLines));
        string secondBranch = GitTestRepos.Git(customerScripts, "branch", "--show-current").Trim();
        Assert.StartsWith("trolley/", secondBranch);
        Assert.NotEqual(firstBranch, secondBranch);
    }

    [Fact]
    public async Task Export_StopsBeforeAnyGitWorkWhenWorkbenchIsNoRepository()
    {
        using var repos = new GitTestRepos();
        // An empty folder with no git metadata, later passed as both the workbench and the
        // executable.
        string folder = repos.PathOf("plain");
        Directory.CreateDirectory(folder);

        ExportResult result = await CreateService(new RecordingChangeDialog()).RunWorkspacePreparationAsync(Request(folder, folder, null));

        Assert.False(result.Success);
        // [^1] takes the last log line, where the abort reason ends up.
        Assert.StartsWith("Export aborted", result.LogLines[^1]);
        // The run stops before any clone, so the customer scripts folder is never created.
        Assert.False(Directory.Exists(WorkbenchLayout.CustomerScriptsPath(folder)));
    }

    [Fact]
    public async Task Export_RefusesG3ExportWithoutExecutable()
    {
        using var repos = new GitTestRepos();
        var (workbench, customerUrl, _) = CreateWorkbench(repos);

        ExportResult result = await CreateService(new RecordingChangeDialog())
            .RunWorkspacePreparationAsync(Request(workbench, Path.Combine(workbench, "missing.exe"), customerUrl));

        Assert.False(result.Success);
        Assert.Contains(result.LogLines, line => line.Contains("NormeRex executable path is missing or invalid"));
    }

    [Fact]
    public async Task Export_EndsCleanlyWhenServerLayerHasNoScriptCompiler()
    {
        using var repos = new GitTestRepos();
        var (workbench, customerUrl, exe) = CreateWorkbench(repos);

        // The real generator needs the script compiler, and the run is expected to end with a log
        // line saying it is not installed.
        ExportResult result = await CreateService(new RecordingChangeDialog(), new NormeRexScriptCheckoutGenerator())
            .RunWorkspacePreparationAsync(Request(workbench, exe, customerUrl));

        Assert.False(result.Success);
        Assert.Contains("script compiler is not installed", result.LogLines[^1]);
    }

    [Fact]
    public void PorcelainParser_UndoesGitQuotingAndMapsStatus()
    {
        // The input has an untracked path quoted with octal escapes, a modified file, a deleted
        // file and a rename whose target is quoted because of its space. A rename keeps only its
        // target path and counts as changed.
        var items = GitStatusPorcelainParser.Parse("?? \"src/Calc/Preis Liste/\\303\\244.cs\"\n M src/a.cs\n D src/b.cs\nR  src/c.cs -> \"src/d e.cs\"\n");

        Assert.Equal(["src/Calc/Preis Liste/ä.cs", "src/a.cs", "src/b.cs", "src/d e.cs"], items.Select(item => item.RelativePath));
        // Name is the last path segment, taken after the escapes are decoded.
        Assert.Equal("ä.cs", items[0].Name);
        Assert.Equal([ExportFileChangeKind.New, ExportFileChangeKind.Changed, ExportFileChangeKind.Deleted, ExportFileChangeKind.Changed], items.Select(item => item.ChangeKind));
    }

    /// <summary>
    /// A workbench clone whose .gitmodules names a local NormeRex source repository with a
    /// release tag, a customer script repository and a NormeRex executable.
    /// </summary>
    internal static (string Workbench, string CustomerUrl, string Executable) CreateWorkbench(GitTestRepos repos)
    {
        // The source repository's only commit carries the release tag whose version the export
        // expects.
        string source = repos.CreateBareRepository("lb-g3", new Dictionary<string, string> { ["README.md"] = "source" }, "release/v1.2.3.4");
        // The workbench's only file is .gitmodules, which declares External/lb-g3 as a submodule
        // cloned from the local source repository.
        string workbenchOrigin = repos.CreateBareRepository("workbench", new Dictionary<string, string>
        {
            [".gitmodules"] = $"[submodule \"External/lb-g3\"]\n\tpath = External/lb-g3\n\turl = {source}\n",
        });
        // The customer repository starts with v1 of the script, so the v2 checkout differs from
        // it.
        string customer = repos.CreateBareRepository("customer", new Dictionary<string, string>
        {
            [ScriptPath] = "// price v1",
        });
        string workbench = repos.PathOf("workbench-clone");
        // A real clone gives the workbench an origin remote.
        GitTestRepos.Git(repos.Root, "clone", "-q", workbenchOrigin, workbench);
        string exe = repos.PathOf("NormeRex.exe");
        // An empty file is enough here; the test with a missing path shows that an absent file is
        // rejected.
        File.WriteAllText(exe, string.Empty);
        // The bare customer repository's path doubles as its clone URL.
        return (workbench, customer, exe);
    }

    /// <summary>
    /// Only G3 data export is switched on, and the version string matches both the source tag and
    /// the version the fake database reports.
    /// </summary>
    internal static ExportRequest Request(string workbench, string exe, string? customerUrl) => new(
        workbench,
        "Server=localhost;Database=G3;Integrated Security=true",
        null,
        "1.2.3.4",
        User,
        IsExportG2DataEnabled: false,
        SkipEmptyG2Scripts: true,
        IsExportG2ExcelTemplatesEnabled: true,
        IsExportG3DataEnabled: true,
        exe,
        60,
        "Customer",
        customerUrl,
        null);

    internal static ExportService CreateService(IExportChangeDialog dialog, INormeRexScriptCheckoutGenerator? generator = null)
    {
        // One GitCli instance and one guard are shared; the guard serves both the repository
        // checkout and the export preflight.
        var gitCli = new GitCli();
        var guard = new CustomerScriptRepositoryGitGuard(gitCli);
        return new ExportService(
            new WorkbenchRepositoryValidator(),
            new G3Database(),
            new NormeRexSourceCheckout(gitCli),
            new WorkbenchWorkspaceService(),
            new G2ScriptReader(),
            new G2ScriptExporter(),
            new G2ExcelTemplateReader(),
            new G2ExcelTemplateExporter(),
            generator ?? new CheckoutGenerator(),
            new G3ScriptExporter(),
            new NormeRexExternalDebugStartParameterWriter(),
            new CustomerScriptRepositoryCheckout(gitCli, guard, new AutomaticCustomerScriptRepositoryBranchPrompt()),
            new CustomerScriptRepositoryExportPreflight(guard),
            new WorkbenchRepositorySync(gitCli),
            new CustomerScriptRepositoryDiff(gitCli),
            dialog,
            new TableScripts());
    }

    /// <summary>
    /// The G3 database as the connection service reads it.
    /// </summary>
    internal sealed class G3Database : IDatabaseConnectionService
    {
        public Task<DatabaseConnectionCheckResult> CheckG3Async(string connectionString, CancellationToken cancellationToken = default) =>
            Task.FromResult(new DatabaseConnectionCheckResult(true, "1.2.3.4", "Connected to G3.", [User]));

        /// <summary>
        /// G2 is reported as absent, in line with the request's disabled G2 export.
        /// </summary>
        public Task<DatabaseConnectionCheckResult> CheckG2Async(string connectionString, CancellationToken cancellationToken = default) =>
            Task.FromResult(new DatabaseConnectionCheckResult(false, null, "No G2 database."));

        public Task<bool?> UserCanExportScriptDocumentationAsync(string connectionString, Guid userId, CancellationToken cancellationToken = default) =>
            Task.FromResult<bool?>(true);
    }

    /// <summary>
    /// The scripts of the G3 database as the server layer hands them out for external debugging.
    /// </summary>
    private sealed class CheckoutGenerator : INormeRexScriptCheckoutGenerator
    {
        /// <summary>
        /// Builds a checkout with one script whose index hash is computed from the exact bytes
        /// written, so index and file agree.
        /// </summary>
        public Result<ScriptCheckoutFiles> GenerateExternalDebugFiles(string connectionString, G3User selectedUser, string normeRexExecutablePath, string architecture)
        {
            byte[] script = Encoding.UTF8.GetBytes("// price v2");
            var index = new ScriptCheckoutIndex();
            index.Scripts.Add(new ScriptCheckoutIndexEntry { Identifier = "1", RelativePath = ScriptPath, HashCode = ScriptCheckoutIndex.ComputeContentHash(script), Extension = ".cs" });
            var files = new ScriptCheckoutFiles();
            // The index file is handed out along with the scripts; the dialog assertions show it
            // is left out of the preview.
            files.Files.Add(new ScriptCheckoutFile { RelativePath = "scripts.index.json", Content = Encoding.UTF8.GetBytes(index.ToJson()) });
            files.Files.Add(new ScriptCheckoutFile { RelativePath = ScriptPath, Content = script });
            // Placeholder props file without start parameters, to be rewritten by the debug
            // parameter writer.
            files.Files.Add(new ScriptCheckoutFile { RelativePath = "src/Peldetec.Local.props", Content = Encoding.UTF8.GetBytes("<Project><CryptedStartParameters /></Project>") });
            files.Files.Add(new ScriptCheckoutFile { RelativePath = ".vscode/tasks.json", Content = Encoding.UTF8.GetBytes("{ \"command\": \"pwsh\" }") });
            return new Ok<ScriptCheckoutFiles>(files);
        }
    }

    /// <summary>
    /// Table scripting needs SQL Server (SMO); here it only reports.
    /// </summary>
    private sealed class TableScripts : IG3TableSchemaExporter
    {
        /// <summary>
        /// Returns success with a single log line, so the export needs no SQL Server connection.
        /// </summary>
        public WorkspaceOperationResult Export(string workbenchRoot, string connectionString, SqlServerVersion targetVersion) =>
            new(true, ["No Z_ tables."]);
    }

    internal sealed class RecordingChangeDialog : IExportChangeDialog
    {
        /// <summary>
        /// Null until the service calls ShowAsync, hence the null-forgiving operator in the
        /// assertions.
        /// </summary>
        public IReadOnlyList<ExportChangeItem>? Items { get; private set; }

        public Task ShowAsync(IReadOnlyList<ExportChangeItem> items, string exportSummary, string? customerScriptsCheckoutPath, CancellationToken cancellationToken = default)
        {
            Items = items;
            return Task.CompletedTask;
        }
    }
}
