/*
 * Fetches the customer script catalog by shallow, sparse cloning the scripts collection into a
 * fresh temp folder, trying the SSH URL first and then the HTTPS one. Each attempt wipes the clone
 * folder, runs git through IGitCli so that only the catalog file is checked out, then reads that
 * file and returns ParseCatalogJson's result at once. Each failed attempt adds one message, and
 * the messages are joined into a single error result. The temp folder is removed in a finally
 * block on every path, and ParseCatalogJson can also be called on its own with JSON text.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using NormeRex.G3.Trolley.Services.Git;

namespace NormeRex.G3.Trolley.Services.Workbench
{
    public sealed class CustomerScriptRepositoryCatalogService : ICustomerScriptRepositoryCatalogService
    {
        /// <summary>
        /// Lenient reading: property names match in any case (so "NAME" fits
        /// [JsonPropertyName("name")]), JSON comments are skipped and trailing commas are accepted.
        /// </summary>
        private static readonly JsonSerializerOptions JsonOptions = new()
        {
            PropertyNameCaseInsensitive = true,
            ReadCommentHandling = JsonCommentHandling.Skip,
            AllowTrailingCommas = true
        };

        private readonly IGitCli _gitCli;

        /// <summary>
        /// Also passed to sparse-checkout as the only path to materialize, so renaming it changes
        /// both the git step and the file lookup.
        /// </summary>
        public const string CatalogFileName = "customers.json";
        public const string CollectionRepositorySshUrl = "git@github.com:priviza/lbg3-scripts-collection.git";
        public const string CollectionRepositoryHttpsUrl = "https://github.com/priviza/lbg3-scripts-collection.git";

        private const string CloneFolderName = "lbg3-scripts-collection";
        private const string DefaultBranch = "master";

        public CustomerScriptRepositoryCatalogService(IGitCli gitCli)
        {
            _gitCli = gitCli;
        }

        /// <summary>
        /// A new GUID folder under the temp path keeps concurrent calls from cloning into the same
        /// place.
        /// </summary>
        public async Task<CustomerScriptRepositoryCatalogResult> LoadCatalogAsync(CancellationToken cancellationToken = default)
        {
            var tempRoot = Path.Combine(
                Path.GetTempPath(),
                "lb-g3-trolley",
                Guid.NewGuid().ToString("N"));

            try
            {
                Directory.CreateDirectory(tempRoot);
                var clonePath = Path.Combine(tempRoot, CloneFolderName);
                var failures = new List<string>();

                // Order matters: SSH is tried first, and HTTPS only runs if SSH fails to clone,
                // lacks the file or cannot be read.
                foreach (var repositoryUrl in new[] { CollectionRepositorySshUrl, CollectionRepositoryHttpsUrl })
                {
                    // Clears leftovers from the previous attempt, because git clone refuses to
                    // write into an existing non-empty folder.
                    TryDeleteDirectory(clonePath);

                    var cloneResult = await SparseCloneCatalogAsync(tempRoot, repositoryUrl, cancellationToken)
                        .ConfigureAwait(false);
                    if (!cloneResult.Success)
                    {
                        TryDeleteDirectory(clonePath);
                        // If the clone step gives no message, the URL is named instead so the
                        // joined error still says which attempt failed.
                        failures.Add(cloneResult.ErrorMessage ?? $"Clone failed for {repositoryUrl}.");
                        continue;
                    }

                    var catalogPath = Path.Combine(clonePath, CatalogFileName);
                    if (!File.Exists(catalogPath))
                    {
                        TryDeleteDirectory(clonePath);
                        failures.Add($"Catalog file not found at '{catalogPath}'.");
                        continue;
                    }

                    try
                    {
                        var json = await File.ReadAllTextAsync(catalogPath, cancellationToken).ConfigureAwait(false);
                        // Returns whatever parsing yields, even an error result such as an empty
                        // catalog, without trying the next URL.
                        return ParseCatalogJson(json);
                    }
                    catch (Exception ex)
                    {
                        failures.Add($"Could not read catalog: {ex.Message}");
                    }
                }

                // Both URLs add a message when they fail, so the result reads e.g. "Could not
                // clone ... <ssh error> Could not clone ... <https error>".
                var combined = failures.Count > 0
                    ? string.Join(" ", failures)
                    : "Could not load customer script catalog.";
                return new CustomerScriptRepositoryCatalogResult(
                    Array.Empty<CustomerScriptRepositoryEntry>(),
                    combined);
            }
            finally
            {
                // Runs after the parsed result is built, so deleting the clone cannot affect the
                // returned data.
                TryDeleteDirectory(tempRoot);
            }
        }

        /// <summary>
        /// Turns catalog JSON (an array of objects with name and github-urls) into entries sorted
        /// by name; any exception becomes an error result instead of propagating.
        /// </summary>
        internal static CustomerScriptRepositoryCatalogResult ParseCatalogJson(string json)
        {
            try
            {
                var items = JsonSerializer.Deserialize<List<CatalogItem>>(json, JsonOptions);
                // Null comes from the JSON literal null; an empty array gives the same message.
                if (items is null || items.Count == 0)
                {
                    return new CustomerScriptRepositoryCatalogResult(
                        Array.Empty<CustomerScriptRepositoryEntry>(),
                        "Catalog contains no repositories.");
                }

                var entries = new List<CustomerScriptRepositoryEntry>();
                foreach (var item in items)
                {
                    // Items without a usable name are skipped silently rather than failing the
                    // whole catalog.
                    if (string.IsNullOrWhiteSpace(item.Name))
                    {
                        continue;
                    }

                    var zensaniaUrl = item.GithubUrls?.Zensania?.Trim();
                    var originalUrl = item.GithubUrls?.Original?.Trim();
                    // Whitespace-only URLs count as missing, so "  " becomes null before the entry
                    // is built.
                    if (string.IsNullOrWhiteSpace(zensaniaUrl)) zensaniaUrl = null;
                    if (string.IsNullOrWhiteSpace(originalUrl)) originalUrl = null;

                    var entry = new CustomerScriptRepositoryEntry(item.Name.Trim(), zensaniaUrl, originalUrl);
                    // Entries whose HasAnyUrl is false are dropped; if every item is dropped, the
                    // no-valid-entries error below is returned.
                    if (!entry.HasAnyUrl)
                    {
                        continue;
                    }

                    entries.Add(entry);
                }

                if (entries.Count == 0)
                {
                    return new CustomerScriptRepositoryCatalogResult(
                        Array.Empty<CustomerScriptRepositoryEntry>(),
                        "Catalog contains no valid repository entries.");
                }

                // Ordinal, case-insensitive sort: names "beta" and "Alpha" come out as Alpha,
                // beta.
                return new CustomerScriptRepositoryCatalogResult(
                    entries.OrderBy(e => e.Name, StringComparer.OrdinalIgnoreCase).ToList(),
                    null);
            }
            catch (Exception ex)
            {
                // Malformed JSON or a root that is not an array ends up here with the serializer's
                // message.
                return new CustomerScriptRepositoryCatalogResult(
                    Array.Empty<CustomerScriptRepositoryEntry>(),
                    $"Could not read catalog: {ex.Message}");
            }
        }

        /// <summary>
        /// Returns a success flag and a formatted message rather than throwing for git failures;
        /// the clone lands in tempRoot under CloneFolderName.
        /// </summary>
        private async Task<(bool Success, string? ErrorMessage)> SparseCloneCatalogAsync(
            string tempRoot,
            string repositoryUrl,
            CancellationToken cancellationToken)
        {
            var clonePath = Path.Combine(tempRoot, CloneFolderName);
            // A depth-1, blob-less, sparse clone of the master branch fetches history and file
            // contents as little as possible; "--" keeps the URL from being read as an option.
            var cloneResult = await _gitCli.RunAsync(
                    tempRoot,
                    [
                        "clone",
                        "--depth", "1",
                        "--filter=blob:none",
                        "--sparse",
                        "--no-recurse-submodules",
                        "--branch", DefaultBranch,
                        "--",
                        repositoryUrl,
                        CloneFolderName
                    ],
                    cancellationToken)
                .ConfigureAwait(false);

            if (!cloneResult.IsSuccess)
            {
                return (false, FormatGitFailure("Could not clone scripts collection.", cloneResult));
            }

            // Non-cone mode lets the pattern name a single file instead of whole directories.
            var initResult = await _gitCli.RunAsync(
                    clonePath,
                    ["sparse-checkout", "init", "--no-cone"],
                    cancellationToken)
                .ConfigureAwait(false);
            if (!initResult.IsSuccess)
            {
                return (false, FormatGitFailure("Could not initialize sparse checkout.", initResult));
            }

            // Limits the working tree to the catalog file; blob:none means its contents are
            // fetched only now.
            var setResult = await _gitCli.RunAsync(
                    clonePath,
                    ["sparse-checkout", "set", CatalogFileName],
                    cancellationToken)
                .ConfigureAwait(false);
            if (!setResult.IsSuccess)
            {
                return (false, FormatGitFailure("Could not configure sparse checkout.", setResult));
            }

            var catalogPath = Path.Combine(clonePath, CatalogFileName);
            // Fallback when the sparse set did not leave the file on disk: an explicit checkout of
            // it from HEAD.
            if (!File.Exists(catalogPath))
            {
                var checkoutResult = await _gitCli.RunAsync(
                        clonePath,
                        ["checkout", "HEAD", "--", CatalogFileName],
                        cancellationToken)
                    .ConfigureAwait(false);
                if (!checkoutResult.IsSuccess)
                {
                    return (false, FormatGitFailure("Could not check out customer catalog.", checkoutResult));
                }
            }

            return (true, null);
        }

        /// <summary>
        /// Prefers stderr, falls back to stdout, and returns the bare prefix when both are blank;
        /// e.g. stderr "fatal: not found" gives "Could not clone scripts collection. fatal: not
        /// found".
        /// </summary>
        private static string FormatGitFailure(string prefix, GitCliResult result)
        {
            var detail = string.IsNullOrWhiteSpace(result.StandardError)
                ? result.StandardOutput
                : result.StandardError;
            return string.IsNullOrWhiteSpace(detail)
                ? prefix
                : $"{prefix} {detail}";
        }

        /// <summary>
        /// Best-effort removal: a missing path is a no-op and any error is swallowed, so cleanup
        /// never masks the real result.
        /// </summary>
        private static void TryDeleteDirectory(string path)
        {
            try
            {
                if (!Directory.Exists(path))
                {
                    return;
                }

                // Clearing attributes first matters because read-only files, such as those git
                // writes under .git, make Directory.Delete throw.
                foreach (var file in Directory.EnumerateFiles(path, "*", SearchOption.AllDirectories))
                {
                    File.SetAttributes(file, FileAttributes.Normal);
                }

                Directory.Delete(path, recursive: true);
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// JSON shape of one catalog item; Path is mapped but not read by ParseCatalogJson.
        /// </summary>
        private sealed class CatalogItem
        {
            [JsonPropertyName("name")]
            public string? Name { get; set; }

            [JsonPropertyName("path")]
            public string? Path { get; set; }

            [JsonPropertyName("github-urls")]
            public GithubUrls? GithubUrls { get; set; }
        }

        /// <summary>
        /// The nested github-urls object; either URL may be absent.
        /// </summary>
        private sealed class GithubUrls
        {
            [JsonPropertyName("zensania")]
            public string? Zensania { get; set; }

            [JsonPropertyName("original")]
            public string? Original { get; set; }
        }
    }
}
