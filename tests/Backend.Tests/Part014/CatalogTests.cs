/*
 * Tests the customer script catalog service in two ways. One test runs real git against a local
 * bare repository, reached by redirecting the collection's SSH and HTTPS URLs through
 * environment-supplied git config. The theory checks the error messages ParseCatalogJson returns
 * for empty, entry-less and malformed JSON.
 */
#nullable enable
using NormeRex.G3.Trolley.Services.Git;
using NormeRex.G3.Trolley.Services.Workbench;

namespace Backend.Tests.Part014;

/// <summary>
/// The customer catalog, read from a local scripts-collection repository: git's url.insteadOf
/// setting points the collection's URLs at it.
/// </summary>
public class CatalogTests
{
    /// <summary>
    /// Four entries, of which the test expects only alpha and Zeta. Entries with no URLs or a blank
    /// name are dropped, and alpha comes before Zeta, an order that an ordinal comparison would
    /// reverse.
    /// </summary>
    private const string Catalog = """
        [
          { "name": "Zeta", "github-urls": { "zensania": " https://example.invalid/zeta.git " } },
          { "name": "alpha", "github-urls": { "original": "https://example.invalid/alpha.git" } },
          { "name": "NoUrls", "github-urls": { } },
          { "name": "  ", "github-urls": { "zensania": "https://example.invalid/blank.git" } }
        ]
        """;

    [Fact]
    public async Task LoadCatalog_ClonesCollectionAndListsEntriesWithUrls()
    {
        using var repos = new GitTestRepos();
        // The extra source file sits in the repository to show that loading the catalog needs only
        // the catalog file.
        string collection = repos.CreateBareRepository("collection", new Dictionary<string, string>
        {
            [CustomerScriptRepositoryCatalogService.CatalogFileName] = Catalog,
            ["Zeta/src/Big.cs"] = "// not needed for the catalog",
        });
        // The count goes last and leaves first: git runs of parallel tests never see it without its keys.
        string[] keys = ["GIT_CONFIG_KEY_0", "GIT_CONFIG_VALUE_0", "GIT_CONFIG_KEY_1", "GIT_CONFIG_VALUE_1", "GIT_CONFIG_COUNT"];
        // Values pair with keys by index; both collection URLs are rewritten to the local path,
        // and GIT_CONFIG_COUNT of 2 tells git to read the two key/value pairs.
        string[] values =
        [
            $"url.{collection}.insteadOf", CustomerScriptRepositoryCatalogService.CollectionRepositorySshUrl,
            $"url.{collection}.insteadOf", CustomerScriptRepositoryCatalogService.CollectionRepositoryHttpsUrl,
            "2",
        ];
        // The finally clears the process-wide variables even if loading or an assertion throws;
        // otherwise later git runs would still be redirected.
        try
        {
            for (int i = 0; i < keys.Length; i++)
            {
                Environment.SetEnvironmentVariable(keys[i], values[i]);
            }

            // Environment variables are set process-wide, so git processes started during the load
            // inherit the redirect.
            CustomerScriptRepositoryCatalogResult result = await new CustomerScriptRepositoryCatalogService(new GitCli()).LoadCatalogAsync();

            Assert.Null(result.ErrorMessage);
            Assert.Equal(["alpha", "Zeta"], result.Repositories.Select(entry => entry.Name));
            // Zeta is at index 1 after sorting, and its padded URL is expected back trimmed.
            Assert.Equal("https://example.invalid/zeta.git", result.Repositories[1].ZensaniaUrl);
            // alpha has only an "original" URL, so its Zensania URL stays null.
            Assert.Null(result.Repositories[0].ZensaniaUrl);
        }
        finally
        {
            foreach (string key in Enumerable.Reverse(keys))
            {
                Environment.SetEnvironmentVariable(key, null);
            }
        }
    }

    [Theory]
    [InlineData("[]", "Catalog contains no repositories.")]
    [InlineData("[{ \"name\": \"x\" }]", "Catalog contains no valid repository entries.")]
    [InlineData("{", "Could not read catalog:")]
    public void ParseCatalogJson_ReportsEmptyAndBrokenCatalogs(string json, string message)
    {
        CustomerScriptRepositoryCatalogResult result = CustomerScriptRepositoryCatalogService.ParseCatalogJson(json);

        Assert.Empty(result.Repositories);
        Assert.StartsWith(message, result.ErrorMessage);
    }
}
