/*
 * Prepares the customer script checkout inside a workbench before Export. It clones a configured
 * remote, replaces a checkout whose origin points elsewhere, or reuses one whose origin matches.
 * CheckoutAsync picks the path, using the git guard for the repository, uncommitted-change and
 * unpushed-commit checks; CloneWithFallbackAsync tries the ZENSANIA URL before the original URL.
 * Each path that ends with a usable checkout then runs PrepareSessionBranchAsync, which asks the
 * branch prompt whether to continue on the current branch or create a new one from the remote
 * default branch. Most results carry one message list that is passed through these calls and
 * filled in order.
 */
using NormeRex.G3.Trolley.Services.Workbench;

namespace NormeRex.G3.Trolley.Services.Git;

/// <summary>Checks out customer script repository for ZENSANIA or original remote on Export.</summary>
public sealed class CustomerScriptRepositoryCheckout : ICustomerScriptRepositoryCheckout
{
    private readonly IGitCli _gitCli;
    private readonly ICustomerScriptRepositoryGitGuard _gitGuard;
    /// <summary>
    /// Called synchronously from PrepareSessionBranchAsync; its result decides between continuing
    /// on the current branch, creating a new branch, or aborting.
    /// </summary>
    private readonly ICustomerScriptRepositoryBranchPrompt _branchPrompt;

    public CustomerScriptRepositoryCheckout(
        IGitCli gitCli,
        ICustomerScriptRepositoryGitGuard gitGuard,
        ICustomerScriptRepositoryBranchPrompt branchPrompt
    )
    {
        _gitCli = gitCli;
        _gitGuard = gitGuard;
        _branchPrompt = branchPrompt;
    }

    public async Task<WorkspaceOperationResult> CheckoutAsync(
        string workbenchRepositoryPath,
        string customerName,
        string zensaniaUrl,
        string originalUrl,
        CancellationToken cancellationToken = default
    )
    {
        List<string> messages = [];
        // Blank or whitespace URLs become null, so the null checks below mean "not configured";
        // other values are only trimmed.
        string? zensania = NormalizeOptionalUrl(zensaniaUrl);
        string? original = NormalizeOptionalUrl(originalUrl);

        // This early success comes before the workbench path check, so a blank workbench path is
        // not reported when nothing is selected, and nothing on disk is touched.
        if (zensania is null && original is null)
        {
            messages.Add("No customer script repository selected; leaving any existing checkout unchanged.");
            return new WorkspaceOperationResult(true, messages);
        }

        if (string.IsNullOrWhiteSpace(workbenchRepositoryPath) || !Directory.Exists(workbenchRepositoryPath))
        {
            return new WorkspaceOperationResult(false, ["Workbench repository path is missing or invalid."]);
        }

        string checkoutPath = WorkbenchLayout.CustomerScriptsPath(workbenchRepositoryPath);
        // With no customer name the display name falls back to the ZENSANIA URL, then the original URL.
        string displayName = string.IsNullOrWhiteSpace(customerName)
            ? zensania ?? original ?? "customer"
            : customerName.Trim();

        // Any directory at the checkout path that git does not accept as a repository is removed
        // first, so the clone gets an empty target.
        if (!await _gitGuard.IsGitRepositoryAsync(checkoutPath, cancellationToken).ConfigureAwait(false))
        {
            if (Directory.Exists(checkoutPath))
            {
                TryDeleteDirectory(checkoutPath);
            }

            WorkspaceOperationResult cloneResult = await CloneWithFallbackAsync(
                    workbenchRepositoryPath,
                    displayName,
                    zensania,
                    original,
                    messages,
                    cancellationToken
                )
                .ConfigureAwait(false);
            if (!cloneResult.Success)
            {
                return cloneResult;
            }

            // A fresh clone passes createNewBranchOnly true, so the prompt request marks
            // continuing on the current branch as not allowed.
            return await PrepareSessionBranchAsync(checkoutPath, messages, createNewBranchOnly: true, cancellationToken)
                .ConfigureAwait(false);
        }

        // A failed or empty get-url (for example, no origin remote) skips the mismatch branch
        // below, and the existing checkout is reused.
        string? existingUrl = await GetOriginUrlAsync(checkoutPath, cancellationToken).ConfigureAwait(false);
        // Comparison goes through NormalizeUrl on both sides, case-insensitively, so
        // "srv/Team/Repo.git" and "SRV/team/repo/" count as the same remote.
        if (!string.IsNullOrWhiteSpace(existingUrl) && !MatchesConfiguredUrls(existingUrl, zensania, original))
        {
            // Switching remotes deletes the whole checkout, so pending work in it must block the
            // switch rather than be lost.
            if (await _gitGuard.HasUncommittedChangesAsync(checkoutPath, cancellationToken).ConfigureAwait(false))
            {
                messages.Add(
                    "Export aborted: the workbench has a different customer script repository with uncommitted changes. Commit, stash, or discard them before switching."
                );
                return new WorkspaceOperationResult(false, messages);
            }

            if (await _gitGuard.HasUnpushedCommitsAsync(checkoutPath, cancellationToken).ConfigureAwait(false))
            {
                messages.Add(
                    "Export aborted: the workbench has a different customer script repository with unpushed commits. Push or reset before switching."
                );
                return new WorkspaceOperationResult(false, messages);
            }

            messages.Add("Removing previous customer script repository checkout.");
            // Deletion happens only after both pending-work checks pass; the re-clone then follows
            // the same fallback order as a first clone.
            TryDeleteDirectory(checkoutPath);
            WorkspaceOperationResult cloneResult = await CloneWithFallbackAsync(
                    workbenchRepositoryPath,
                    displayName,
                    zensania,
                    original,
                    messages,
                    cancellationToken
                )
                .ConfigureAwait(false);
            if (!cloneResult.Success)
            {
                return cloneResult;
            }

            return await PrepareSessionBranchAsync(
                    checkoutPath,
                    messages,
                    createNewBranchOnly: true,
                    cancellationToken
                )
                .ConfigureAwait(false);
        }

        // A reused checkout is checked for uncommitted changes only; unpushed commits do not block
        // here.
        if (await _gitGuard.HasUncommittedChangesAsync(checkoutPath, cancellationToken).ConfigureAwait(false))
        {
            messages.Add("Export aborted: the customer script repository has uncommitted changes. Commit, stash, or discard them before export.");
            return new WorkspaceOperationResult(false, messages);
        }

        // The marker records the checkout's actual origin URL when known, otherwise the first
        // configured URL, together with the current display name.
        string markerUrl = existingUrl ?? zensania ?? original ?? string.Empty;
        CustomerScriptRepositoryCheckoutMarker.Write(workbenchRepositoryPath, displayName, markerUrl);
        // createNewBranchOnly false lets the prompt offer continuing, but only if
        // AllowContinueOnBranch accepts the current branch.
        return await PrepareSessionBranchAsync(checkoutPath, messages, createNewBranchOnly: false, cancellationToken)
            .ConfigureAwait(false);
    }

    /// <summary>
    /// Either keeps the current branch, or fetches, creates a branch from the default remote
    /// branch, cleans untracked files, and may delete the previous branch. Both success paths
    /// ensure the generated-file exclude entries before returning.
    /// </summary>
    private async Task<WorkspaceOperationResult> PrepareSessionBranchAsync(
        string checkoutPath,
        List<string> messages,
        bool createNewBranchOnly,
        CancellationToken cancellationToken
    )
    {
        // Null when HEAD is detached or the git call fails.
        string? currentBranch = await GetCurrentBranchNameAsync(checkoutPath, cancellationToken).ConfigureAwait(false);
        bool allowContinueOnCurrentBranch = !createNewBranchOnly
            && CustomerScriptRepositorySessionBranchNames.AllowContinueOnBranch(currentBranch);

        // Resolved before fetching so the prompt can be told which branch may be deleted; if this
        // returns null it is retried after the fetch.
        string? defaultRemoteRef = await ResolveDefaultRemoteBranchAsync(checkoutPath, cancellationToken)
            .ConfigureAwait(false);
        string? defaultShortName = CustomerScriptRepositorySessionBranchNames.ShortNameFromRemoteRef(defaultRemoteRef);
        // Only a trimmed current branch that MayDeleteLocalBranch accepts is offered to the prompt
        // as deletable; otherwise null is passed.
        string? branchEligibleForDeletion = CustomerScriptRepositorySessionBranchNames.MayDeleteLocalBranch(
                currentBranch,
                defaultShortName
            )
            ? currentBranch?.Trim()
            : null;

        var prompt = new CustomerScriptRepositoryBranchPromptRequest(
            checkoutPath,
            allowContinueOnCurrentBranch,
            currentBranch,
            branchEligibleForDeletion
        );
        CustomerScriptRepositoryBranchPromptResult promptResult = _branchPrompt.Prompt(prompt);
        if (promptResult.Cancelled)
        {
            messages.Add("Export aborted: customer script repository branch choice cancelled.");
            return new WorkspaceOperationResult(false, messages);
        }

        // Continuing skips fetch, checkout and clean, so the working tree stays exactly as it is.
        if (promptResult.ContinueOnCurrentBranch)
        {
            WorkspaceOperationResult excludeResult = CustomerScriptRepositoryGeneratedFileExclude.Ensure(checkoutPath);
            messages.AddRange(excludeResult.Messages);
            if (!excludeResult.Success)
            {
                return new WorkspaceOperationResult(false, messages);
            }

            messages.Add($"Continuing export on customer script repository branch '{currentBranch?.Trim()}'.");
            return new WorkspaceOperationResult(true, messages);
        }

        // Fetching first makes the new branch start from the remote's latest commit, not from a
        // stale remote-tracking ref.
        GitCliResult fetchResult = await _gitCli.RunAsync(checkoutPath, ["fetch", "origin"], cancellationToken)
            .ConfigureAwait(false);
        if (!fetchResult.IsSuccess)
        {
            messages.Add(FormatGitFailure("Could not fetch customer script repository.", fetchResult));
            return new WorkspaceOperationResult(false, messages);
        }

        // origin/HEAD or origin/master and origin/main may exist only after the fetch, so a null
        // from the first lookup is retried here.
        if (defaultRemoteRef is null)
        {
            defaultRemoteRef = await ResolveDefaultRemoteBranchAsync(checkoutPath, cancellationToken).ConfigureAwait(false);
        }

        if (defaultRemoteRef is null)
        {
            messages.Add("Could not determine the default branch for the customer script repository.");
            return new WorkspaceOperationResult(false, messages);
        }

        // Recomputed because the remote ref may have been found only after the fetch.
        defaultShortName = CustomerScriptRepositorySessionBranchNames.ShortNameFromRemoteRef(defaultRemoteRef);
        (string? newBranchName, string? namingError) = await ResolveNewBranchNameAsync(
                checkoutPath,
                promptResult.NewBranchName,
                cancellationToken
            )
            .ConfigureAwait(false);
        // ResolveNewBranchNameAsync returns exactly one non-null value, so past this check
        // newBranchName is non-null.
        if (namingError is not null)
        {
            messages.Add(namingError);
            return new WorkspaceOperationResult(false, messages);
        }

        // Captured before checkout, because after it the current branch is the new one.
        string? previousBranch = currentBranch?.Trim();

        // "checkout -b" creates and switches to the new branch at the remote ref; it fails if the
        // name already exists.
        GitCliResult checkoutResult = await _gitCli
            .RunAsync(checkoutPath, ["checkout", "-b", newBranchName!, defaultRemoteRef], cancellationToken)
            .ConfigureAwait(false);
        if (!checkoutResult.IsSuccess)
        {
            messages.Add(FormatGitFailure("Could not create session branch for customer script repository.", checkoutResult));
            return new WorkspaceOperationResult(false, messages);
        }

        // "clean -fd" removes untracked files and directories left from earlier work; without -x,
        // ignored files stay.
        GitCliResult cleanResult = await _gitCli.RunAsync(checkoutPath, ["clean", "-fd"], cancellationToken)
            .ConfigureAwait(false);
        if (!cleanResult.IsSuccess)
        {
            messages.Add(FormatGitFailure("Could not clean customer script repository.", cleanResult));
            return new WorkspaceOperationResult(false, messages);
        }

        // Deletion runs only after the switch, since git will not delete the branch that is
        // checked out. The name check guards against deleting the branch just created.
        if (
            CustomerScriptRepositorySessionBranchNames.MayDeleteLocalBranch(previousBranch, defaultShortName)
            && !string.IsNullOrWhiteSpace(previousBranch)
            && !string.Equals(previousBranch, newBranchName, StringComparison.Ordinal)
        )
        {
            // "-D" deletes even when the branch is not merged, so any commits only on it are
            // dropped.
            GitCliResult deleteResult = await _gitCli
                .RunAsync(checkoutPath, ["branch", "-D", previousBranch], cancellationToken)
                .ConfigureAwait(false);
            if (!deleteResult.IsSuccess)
            {
                messages.Add(FormatGitFailure($"Could not delete branch '{previousBranch}'.", deleteResult));
                return new WorkspaceOperationResult(false, messages);
            }

            messages.Add($"Deleted customer script repository branch '{previousBranch}'.");
        }

        WorkspaceOperationResult ensureExcludeResult = CustomerScriptRepositoryGeneratedFileExclude.Ensure(checkoutPath);
        messages.AddRange(ensureExcludeResult.Messages);
        if (!ensureExcludeResult.Success)
        {
            return new WorkspaceOperationResult(false, messages);
        }

        messages.Add($"Created session branch '{newBranchName}' in customer script repository.");
        return new WorkspaceOperationResult(true, messages);
    }

    /// <summary>
    /// A blank custom name gets a timestamp name, retried once with milliseconds if taken. A custom
    /// name is trimmed, validated by git and must not exist locally. Either the name or the error
    /// is returned, never both.
    /// </summary>
    private async Task<(string? BranchName, string? Error)> ResolveNewBranchNameAsync(
        string checkoutPath,
        string? customName,
        CancellationToken cancellationToken
    )
    {
        if (string.IsNullOrWhiteSpace(customName))
        {
            string timestampName = CustomerScriptRepositorySessionBranchNames.CreateTimestampBranchName();
            if (!await LocalBranchExistsAsync(checkoutPath, timestampName, cancellationToken).ConfigureAwait(false))
            {
                return (timestampName, null);
            }

            timestampName = CustomerScriptRepositorySessionBranchNames.CreateTimestampBranchName(includeMilliseconds: true);
            if (!await LocalBranchExistsAsync(checkoutPath, timestampName, cancellationToken).ConfigureAwait(false))
            {
                return (timestampName, null);
            }

            return (
                null,
                "Could not create session branch: generated branch name already exists."
            );
        }

        string trimmed = customName.Trim();
        if (!await IsValidBranchNameAsync(checkoutPath, trimmed, cancellationToken).ConfigureAwait(false))
        {
            return (null, $"Could not create session branch: '{trimmed}' is not a valid branch name.");
        }

        if (await LocalBranchExistsAsync(checkoutPath, trimmed, cancellationToken).ConfigureAwait(false))
        {
            return (null, $"Could not create session branch: branch '{trimmed}' already exists.");
        }

        return (trimmed, null);
    }

    /// <summary>
    /// Exit status of "check-ref-format --branch" decides validity; any failure, including a git
    /// error, reads as invalid.
    /// </summary>
    private async Task<bool> IsValidBranchNameAsync(
        string checkoutPath,
        string branchName,
        CancellationToken cancellationToken
    )
    {
        GitCliResult result = await _gitCli.RunAsync(
                checkoutPath,
                ["check-ref-format", "--branch", branchName],
                cancellationToken
            )
            .ConfigureAwait(false);

        return result.IsSuccess;
    }

    /// <summary>
    /// "show-ref --verify --quiet" exits zero only when refs/heads/&lt;name&gt; exists; any failed
    /// run reads as "does not exist".
    /// </summary>
    private async Task<bool> LocalBranchExistsAsync(
        string checkoutPath,
        string branchName,
        CancellationToken cancellationToken
    )
    {
        GitCliResult result = await _gitCli.RunAsync(
                checkoutPath,
                ["show-ref", "--verify", "--quiet", $"refs/heads/{branchName}"],
                cancellationToken
            )
            .ConfigureAwait(false);

        return result.IsSuccess;
    }

    /// <summary>
    /// "branch --show-current" prints nothing on a detached HEAD, which becomes null like a failed
    /// call.
    /// </summary>
    private async Task<string?> GetCurrentBranchNameAsync(string checkoutPath, CancellationToken cancellationToken)
    {
        GitCliResult result = await _gitCli.RunAsync(checkoutPath, ["branch", "--show-current"], cancellationToken)
            .ConfigureAwait(false);
        if (!result.IsSuccess)
        {
            return null;
        }

        string branchName = result.StandardOutput.Trim();

        return string.IsNullOrWhiteSpace(branchName) ? null : branchName;
    }

    /// <summary>
    /// Tries ZENSANIA first, then the original remote. Each failed attempt deletes the partial clone so
    /// the next clone gets an empty target. The marker records whichever URL succeeded.
    /// </summary>
    private async Task<WorkspaceOperationResult> CloneWithFallbackAsync(
        string workbenchRepositoryPath,
        string displayName,
        string? zensania,
        string? original,
        List<string> messages,
        CancellationToken cancellationToken
    )
    {
        string checkoutPath = WorkbenchLayout.CustomerScriptsPath(workbenchRepositoryPath);
        List<string> failures = [];

        if (zensania is not null)
        {
            messages.Add($"Cloning customer script repository '{displayName}' from ZENSANIA remote.");
            GitCliResult result = await RunCloneAsync(workbenchRepositoryPath, zensania, cancellationToken)
                .ConfigureAwait(false);
            if (result.IsSuccess)
            {
                CustomerScriptRepositoryCheckoutMarker.Write(workbenchRepositoryPath, displayName, zensania);
                messages.Add($"Checked out customer script repository '{displayName}'.");
                return new WorkspaceOperationResult(true, messages);
            }

            failures.Add(FormatGitFailure("ZENSANIA clone failed.", result));
            TryDeleteDirectory(checkoutPath);
        }

        if (original is not null)
        {
            // Reaching here with a ZENSANIA URL means its clone failed, because success returns
            // early.
            if (zensania is not null)
            {
                messages.Add("ZENSANIA clone failed; trying original remote.");
            }

            messages.Add($"Cloning customer script repository '{displayName}' from original remote.");
            GitCliResult result = await RunCloneAsync(workbenchRepositoryPath, original, cancellationToken)
                .ConfigureAwait(false);
            if (result.IsSuccess)
            {
                CustomerScriptRepositoryCheckoutMarker.Write(workbenchRepositoryPath, displayName, original);
                messages.Add($"Checked out customer script repository '{displayName}'.");
                return new WorkspaceOperationResult(true, messages);
            }

            failures.Add(FormatGitFailure("Original clone failed.", result));
            TryDeleteDirectory(checkoutPath);
        }

        // Failure details are appended only when every attempt fails, so a successful fallback
        // does not report the ZENSANIA error.
        messages.AddRange(failures);
        messages.Add("Could not clone customer script repository.");
        return new WorkspaceOperationResult(false, messages);
    }

    /// <summary>
    /// Creates the parent directory of the checkout path (or the workbench path if there is none),
    /// then runs clone from the workbench path with "CustomerScripts" as the target. "--" keeps a
    /// URL starting with '-' from being read as an option.
    /// </summary>
    private async Task<GitCliResult> RunCloneAsync(string workbenchRepositoryPath, string url, CancellationToken cancellationToken)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(WorkbenchLayout.CustomerScriptsPath(workbenchRepositoryPath))
            ?? workbenchRepositoryPath);
        return await _gitCli.RunAsync(
                workbenchRepositoryPath,
                ["clone", "--", url, "CustomerScripts"],
                cancellationToken
            )
            .ConfigureAwait(false);
    }

    /// <summary>
    /// Null when git fails, for example when the checkout has no origin remote.
    /// </summary>
    private async Task<string?> GetOriginUrlAsync(string checkoutPath, CancellationToken cancellationToken)
    {
        GitCliResult result = await _gitCli.RunAsync(checkoutPath, ["remote", "get-url", "origin"], cancellationToken)
            .ConfigureAwait(false);

        return result.IsSuccess ? result.StandardOutput.Trim() : null;
    }

    /// <summary>
    /// Prefers origin/HEAD, which yields a full ref such as "refs/remotes/origin/main". Otherwise
    /// it tries "origin/master" then "origin/main" and returns the short form, so callers can get
    /// either format. Null means none was found.
    /// </summary>
    private async Task<string?> ResolveDefaultRemoteBranchAsync(string checkoutPath, CancellationToken cancellationToken)
    {
        GitCliResult headResult = await _gitCli.RunAsync(
                checkoutPath,
                ["symbolic-ref", "refs/remotes/origin/HEAD"],
                cancellationToken
            )
            .ConfigureAwait(false);

        if (headResult.IsSuccess)
        {
            string remoteRef = headResult.StandardOutput.Trim();
            if (remoteRef.StartsWith("refs/remotes/origin/", StringComparison.Ordinal))
            {
                return remoteRef;
            }
        }

        foreach (string candidate in new[] { "origin/master", "origin/main" })
        {
            GitCliResult verifyResult = await _gitCli.RunAsync(
                    checkoutPath,
                    ["rev-parse", "--verify", candidate],
                    cancellationToken
                )
                .ConfigureAwait(false);

            if (verifyResult.IsSuccess)
            {
                return candidate;
            }
        }

        return null;
    }

    /// <summary>
    /// A null configured URL never matches; at least one is non-null here because CheckoutAsync
    /// returns earlier when both are null.
    /// </summary>
    private static bool MatchesConfiguredUrls(string existingUrl, string? zensania, string? original)
    {
        return (zensania is not null && UrlsMatch(existingUrl, zensania))
            || (original is not null && UrlsMatch(existingUrl, original));
    }

    private static string? NormalizeOptionalUrl(string? url)
    {
        if (string.IsNullOrWhiteSpace(url))
        {
            return null;
        }

        return url.Trim();
    }

    private static bool UrlsMatch(string left, string right)
    {
        string normalizedLeft = NormalizeUrl(left);
        string normalizedRight = NormalizeUrl(right);
        return string.Equals(normalizedLeft, normalizedRight, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Trims, drops one ".git" suffix, then trailing slashes: "a/Repo.git" gives "a/Repo", but
    /// "a/Repo.git/" gives "a/Repo.git" because ".git" is checked before the slash is removed.
    /// </summary>
    private static string NormalizeUrl(string url)
    {
        string normalized = url.Trim();
        if (normalized.EndsWith(".git", StringComparison.OrdinalIgnoreCase))
        {
            normalized = normalized[..^4];
        }

        return normalized.TrimEnd('/');
    }

    /// <summary>
    /// Resets every file's attributes to Normal first because Directory.Delete fails on read-only
    /// files. Exceptions from the file system propagate to the caller.
    /// </summary>
    private static void TryDeleteDirectory(string path)
    {
        if (!Directory.Exists(path))
        {
            return;
        }

        foreach (string file in Directory.GetFiles(path, "*", SearchOption.AllDirectories))
        {
            File.SetAttributes(file, FileAttributes.Normal);
        }

        Directory.Delete(path, recursive: true);
    }

    /// <summary>
    /// Prefers stderr, falls back to stdout, and returns the bare prefix when both are blank.
    /// </summary>
    private static string FormatGitFailure(string prefix, GitCliResult result)
    {
        string detail = string.IsNullOrWhiteSpace(result.StandardError) ? result.StandardOutput : result.StandardError;
        return string.IsNullOrWhiteSpace(detail) ? prefix : $"{prefix} {detail}";
    }
}
