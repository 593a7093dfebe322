/*
 * Checks four small pieces against fixed inputs: how pasted connection text is normalised, the
 * message when no SQL Server answers, how log lines get a severity, and how help markdown becomes
 * HTML and a published help site. Only the unreachable-server case touches the network, and its
 * settings make it fail quickly.
 */
#nullable enable
using NormeRex.G3.Trolley.Services.Database;
using NormeRex.G3.Trolley.Services.Help;
using NormeRex.G3.Trolley.UI;

namespace Backend.Tests.Part014;

/// <summary>
/// The pasted-connection normaliser, the SQL failure path, the log line classifier and the help rendering.
/// </summary>
public class ConnectionAndLogTests
{
    /// <summary>
    /// Pasted text may be padded, a JSON property or a whole JSON object. Doubled backslashes in a
    /// host name are halved, while the leading double backslash of a named pipe path is kept. Text
    /// that is no connection string comes back unchanged.
    /// </summary>
    [Theory]
    [InlineData("  Server=.;Database=G3  ", "Server=.;Database=G3")]
    [InlineData("\"default\": \"Server=.;Database=G3\"", "Server=.;Database=G3")]
    [InlineData("{ \"default\": \"Server=.;Database=G3\" }", "Server=.;Database=G3")]
    [InlineData(@"Data Source=HOST\\SQL2022;Initial Catalog=G3", @"Data Source=HOST\SQL2022;Initial Catalog=G3")]
    [InlineData(@"Data Source=\\HOST\pipe\sql\query;Initial Catalog=G3", @"Data Source=\\HOST\pipe\sql\query;Initial Catalog=G3")]
    [InlineData("42", "42")]
    public void NormalizePastedText_AcceptsDatabaseManagerFormsAndRepairsBackslashes(string pasted, string expected)
    {
        Assert.Equal(expected, ConnectionStringHelper.NormalizePastedText(pasted));
    }

    [Fact]
    public async Task CheckG3_ReportsUnreachableServer()
    {
        // Port 1 on the loopback address combined with a one-second Connect Timeout makes the
        // connection attempt fail fast.
        var result = await new DatabaseConnectionService().CheckG3Async(
            "Server=tcp:127.0.0.1,1;Database=G3;User ID=sa;Password=x;Connect Timeout=1;Encrypt=false");

        Assert.False(result.IsConnected);
        Assert.False(result.IsValidG3Database);
        Assert.StartsWith("Failed to connect to", result.Message);
    }

    /// <summary>
    /// The fifth case expects Error for a line that starts with "Warning", so an error token wins
    /// over a warning token in the same line. A null line is Normal.
    /// </summary>
    [Theory]
    [InlineData("[12:00:01] Export aborted: G3 database connection failed.", "Error")]
    [InlineData("Import cancelled.", "Warning")]
    [InlineData("[12:00:01] Connected to HOST / G3.", "Success")]
    [InlineData("Exported 3 G3 script(s) (5 file(s)) to CustomerScripts.", "Normal")]
    [InlineData("Warning: checkout missing", "Error")]
    [InlineData(null, "Normal")]
    public void Classify_PicksSeverityByFirstMatchingTokenGroup(string? line, string expected)
    {
        Assert.Equal(expected, LogLineClassifier.Classify(line).ToString());
    }

    [Fact]
    public void RenderDocument_RewritesLinksAndMermaidAndAddsBackLink()
    {
        // Links to .md files become .html links with the anchor kept, and a mermaid fence becomes
        // a pre block for the mermaid script to render.
        string html = HelpHtmlRenderer.RenderDocument(
            "# Export\n\nSee [import](import.md#preview).\n\n```mermaid\ngraph LR\nA-->B\n```\n",
            "Export",
            includeBackToIntroduction: true);

        Assert.Contains("<title>Export</title>", html);
        Assert.Contains("href=\"import.html#preview\"", html);
        Assert.Contains("<pre class=\"mermaid\">graph LR\nA-->B\n</pre>", html);
        Assert.Contains("href=\"introduction.html\">Back</a>", html);

        // The site the help window shows carries the mermaid script the build fetched from npm.
        string site = new HelpSitePublisher().PublishSite();
        Assert.Contains("12.4.0", File.ReadAllText(Path.Combine(site, "mermaid.min.js")));
        Assert.Contains("<script src=\"mermaid.min.js\"></script>", File.ReadAllText(Path.Combine(site, "export.html")));
        // PublishSite returns a folder that the test deletes itself.
        Directory.Delete(site, true);
    }
}
