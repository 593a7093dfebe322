/*
 * Checks how the table-script exporter writes one .sql file per schema and table under the
 * workbench's customer Tables folder, and how Export reports a server it cannot reach. The first
 * test runs two scripting passes in order, so the second pass's replace-and-keep rules act on
 * files the first pass wrote plus one customer file added between the passes.
 */
#nullable enable
using Microsoft.SqlServer.Management.Smo;
using NormeRex.G3.Trolley.Services.Export;
using NormeRex.G3.Trolley.Services.Workbench;

namespace Backend.Tests.Part014;

/// <summary>
/// The Z_ table scripts: the files a scripting run writes, and the run against an unreachable server.
/// </summary>
public class TableSchemaExportTests
{
    [Fact]
    public void WriteTableScripts_ReplacesManagedFilesAndKeepsFailedAndCustomerFiles()
    {
        using var repos = new GitTestRepos();
        string workbench = repos.Root;
        string tables = Path.Combine(WorkbenchLayout.CustomerScriptsPath(workbench), "Tables");

        // Z_Price gets two statements in this pass, so the later check proves that the second pass
        // replaces the whole file rather than appending to it.
        G3TableSchemaExporter.WriteTableScripts(workbench, [("dbo", "Z_Price", ["CREATE TABLE a", "CREATE INDEX i"]), ("dbo", "Z_Old", ["CREATE TABLE o"]), ("dbo", "Z_Keep", ["CREATE TABLE k"])]);
        File.WriteAllText(Path.Combine(tables, "dbo.Z_Own.sql"), "customer file");
        // Z_Keep is passed only in the failed list, so its earlier file stays. Z_Old is in neither
        // list of this pass, so its file is deleted.
        G3TableSchemaExporter.WriteTableScripts(workbench, [("dbo", "Z_Price", ["CREATE TABLE b"])], [("dbo", "Z_Keep")]);

        Assert.Equal("CREATE TABLE b", File.ReadAllText(Path.Combine(tables, "dbo.Z_Price.sql")));
        Assert.False(File.Exists(Path.Combine(tables, "dbo.Z_Old.sql")));
        Assert.Equal("CREATE TABLE k", File.ReadAllText(Path.Combine(tables, "dbo.Z_Keep.sql")));
        Assert.True(File.Exists(Path.Combine(tables, "dbo.Z_Own.sql")));
        // Writing a script over a file the exporter did not write itself throws, so customer files
        // are not overwritten.
        Assert.Throws<InvalidOperationException>(() => G3TableSchemaExporter.WriteTableScripts(workbench, [("dbo", "Z_Own", ["x"])]));
    }

    [Fact]
    public void Export_ReportsUnreachableServer()
    {
        using var repos = new GitTestRepos();

        // Port 1 on the loopback address with a one-second timeout makes the connection fail
        // quickly. The failure comes back as an unsuccessful result with one message, not as an
        // exception.
        var result = new G3TableSchemaExporter().Export(repos.Root, "Server=tcp:127.0.0.1,1;Database=G3;User ID=sa;Password=x;Connect Timeout=1;Encrypt=false", SqlServerVersion.Version160);

        Assert.False(result.Success);
        Assert.StartsWith("Z_ table export failed:", Assert.Single(result.Messages));
    }
}
