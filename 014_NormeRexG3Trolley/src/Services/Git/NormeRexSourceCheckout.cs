/*
 * Brings the NormeRex G3 source submodule of a workbench repository to the commit for a requested
 * version, running git through IGitCli. CheckoutAsync checks the input and git, hard-resets the
 * optional G2 submodule and then the G3 one, fetches, resolves the version to a commit, checks it
 * out and initialises first-level nested submodules. A submodule is recloned from its .gitmodules
 * URL when its directory is not its own repository. All steps append to one message list. Helpers
 * return null to continue, or a failed result carrying that list, which is returned at once. Git
 * runs inside a submodule only after its toplevel is confirmed to be that directory.
 */
using NormeRex.G3.Trolley.Services.Workbench;

namespace NormeRex.G3.Trolley.Services.Git;

/// <summary>Checks out NormeRex G3 source at the resolved version in the workbench submodule.</summary>
public sealed class NormeRexSourceCheckout : INormeRexSourceCheckout
{
    /// <summary>
    /// Runs every git command of this class; the directory passed to each call decides which
    /// repository the command affects.
    /// </summary>
    private readonly IGitCli _gitCli;

    public NormeRexSourceCheckout(IGitCli gitCli)
        => _gitCli = gitCli;

    /// <inheritdoc />
    public async Task<WorkspaceOperationResult> CheckoutAsync(
        string workbenchRepositoryPath,
        string g3Version,
        CancellationToken cancellationToken = default)
    {
        // Shared progress and warning log; failures from the reset step onward return the whole
        // list, while the three early validation failures return only their own message.
        var messages = new List<string>();
        // Version parsing comes first, so an empty or whitespace version fails before the path or
        // git is touched.
        if (!NormeRexVersionRefResolver.TryResolve(g3Version, out var versionRef, out var versionError))
            return new WorkspaceOperationResult(false, [versionError]);

        if (string.IsNullOrWhiteSpace(workbenchRepositoryPath) || !Directory.Exists(workbenchRepositoryPath))
            return new WorkspaceOperationResult(false, ["Workbench repository path is missing or invalid."]);

        // Runs git --version as a probe so a missing git binary yields one clear message before
        // any repository work starts.
        var gitProbe = await _gitCli.RunAsync(workbenchRepositoryPath, ["--version"], cancellationToken).ConfigureAwait(false);
        if (!gitProbe.IsSuccess)
        {
            // Falls back to a fixed message when the probe wrote nothing to standard error.
            var gitMessage = string.IsNullOrWhiteSpace(gitProbe.StandardError) ? "Git is not available on PATH." : gitProbe.StandardError;
            return new WorkspaceOperationResult(false, [gitMessage]);
        }

        // The G2 submodule is reset first with optional set, so a workbench whose .gitmodules has
        // no entry at that path skips it; a present entry that then fails still aborts the
        // checkout.
        var reset = await ResetWorkbenchExternalSubmoduleAsync(
            workbenchRepositoryPath,
            WorkbenchLayout.NormeRexG2SourceSubmodulePath,
            "NormeRex G2 source",
            messages,
            cancellationToken,
            optional: true).ConfigureAwait(false);
        if (reset is not null)
            return reset;

        // The G3 submodule is mandatory: without a .gitmodules entry no reclone happens, but the
        // directory must still exist, be its own repository root and reset cleanly.
        reset = await ResetWorkbenchExternalSubmoduleAsync(
            workbenchRepositoryPath,
            WorkbenchLayout.NormeRexSourceSubmodulePath,
            "NormeRex G3 source",
            messages,
            cancellationToken).ConfigureAwait(false);
        if (reset is not null)
            return reset;

        // Absolute path of the G3 submodule; every later git command runs in this directory.
        var submodulePath = WorkbenchLayout.NormeRexSourcePath(workbenchRepositoryPath);
        if (!Directory.Exists(submodulePath))
            return new WorkspaceOperationResult(false, ["NormeRex source path does not exist: " + submodulePath]);

        // Guards the fetch, checkout and submodule commands below, which would otherwise run
        // against the enclosing workbench repository if this directory were not its own repository
        // root.
        var gitTarget = await EnsureGitCommandsTargetSubmoduleAsync(
            submodulePath,
            "NormeRex G3 source",
            messages,
            cancellationToken).ConfigureAwait(false);
        if (gitTarget is not null)
            return gitTarget;

        // Fetches tags and force-updates every origin remote-tracking branch (the leading + allows
        // non-fast-forward updates), so origin/<name> lookups in TryRevParseAsync see the remote's
        // current state.
        var fetch = await _gitCli.RunAsync(
            submodulePath,
            ["fetch", "--tags", "origin", "+refs/heads/*:refs/remotes/origin/*"],
            cancellationToken).ConfigureAwait(false);
        // A failed fetch only adds a warning, so a workbench without network access can still
        // check out refs already present locally.
        if (!fetch.IsSuccess)
            messages.Add("Fetch from origin failed; using locally available refs only.");

        // Candidates are computed here only for the not-found message; TryRevParseAsync derives
        // the same list itself.
        var candidates = NormeRexVersionRefResolver.CandidateGitRefs(versionRef);
        var resolved = await TryRevParseAsync(submodulePath, versionRef, cancellationToken).ConfigureAwait(false);
        if (resolved is null)
        {
            messages.Add(
                $"Git ref '{string.Join("', '", candidates)}' was not found in {WorkbenchLayout.NormeRexSourceSubmodulePath} as a tag, local branch, or origin branch.");
            return new WorkspaceOperationResult(false, messages);
        }

        // TryRevParseAsync returns the candidate name that matched, so a difference means a
        // fallback was used, e.g. a missing release/v2.5.1 resolved through release/2.5 adds a
        // note naming both.
        if (!string.Equals(resolved.Value.GitRef, versionRef.GitRef, StringComparison.OrdinalIgnoreCase))
            messages.Add($"Git ref '{versionRef.GitRef}' was not found; using '{resolved.Value.GitRef}'.");

        messages.Add("Checking out NormeRex G3 source to '" + resolved.Value.GitRef + "'.");
        var targetCommit = resolved.Value.Commit;
        // Reads HEAD so a submodule already at the target commit is left untouched instead of
        // being switched again.
        var headBefore = await RevParseHeadAsync(submodulePath, cancellationToken).ConfigureAwait(false);
        if (headBefore is null)
        {
            messages.Add("Could not read current commit in NormeRex source submodule.");
            return new WorkspaceOperationResult(false, messages);
        }

        if (!string.Equals(headBefore, targetCommit, StringComparison.OrdinalIgnoreCase))
        {
            // Master is checked out as a local master branch set to the resolved commit; tags and
            // release refs are checked out as a detached HEAD, so no local branch is created or
            // moved.
            var checkout = versionRef.Kind == NormeRexVersionRefKind.MasterBranch
                ? await CheckoutMasterAsync(submodulePath, targetCommit, cancellationToken).ConfigureAwait(false)
                : await _gitCli.RunAsync(submodulePath, ["switch", "--detach", targetCommit], cancellationToken).ConfigureAwait(false);

            if (!checkout.IsSuccess)
            {
                messages.Add(FormatGitFailure("Could not check out '" + resolved.Value.GitRef + "'.", checkout));
                return new WorkspaceOperationResult(false, messages);
            }

            messages.Add("Checked out NormeRex G3 source at " + resolved.Value.GitRef + ".");
        }
        else
        {
            messages.Add($"NormeRex G3 source is already at {resolved.Value.GitRef} ({ShortSha(targetCommit)}).");
        }

        // sync copies nested submodule URLs from the checked-out commit's .gitmodules into local
        // config before the update, so URLs that differ between versions are honoured.
        var sync = await _gitCli.RunAsync(submodulePath, ["submodule", "sync"], cancellationToken).ConfigureAwait(false);
        if (!sync.IsSuccess)
        {
            messages.Add(FormatGitFailure("Could not sync first-level submodule URLs in NormeRex source.", sync));
            return new WorkspaceOperationResult(false, messages);
        }

        // --init also checks out nested submodules that were never initialised; without
        // --recursive deeper levels are left as they are.
        var update = await _gitCli.RunAsync(submodulePath, ["submodule", "update", "--init"], cancellationToken).ConfigureAwait(false);
        if (!update.IsSuccess)
        {
            messages.Add(FormatGitFailure("Could not update first-level submodules in NormeRex source.", update));
            return new WorkspaceOperationResult(false, messages);
        }

        messages.Add("Updated first-level submodules in NormeRex source.");
        return new WorkspaceOperationResult(true, messages);
    }

    /// <summary>
    /// Prepares one workbench submodule for checkout. When .gitmodules lists it, the method syncs
    /// its URL and ensures a clone rooted at the submodule directory. It then discards local
    /// changes with reset --hard and clean -fd. Returns null when the caller may continue, or a
    /// failed result holding the messages.
    /// </summary>
    private async Task<WorkspaceOperationResult?> ResetWorkbenchExternalSubmoduleAsync(
        string workbenchRepositoryPath,
        string submoduleRelativePath,
        string logLabel,
        List<string> messages,
        CancellationToken cancellationToken,
        bool optional = false)
    {
        var gitmodulesMatch = TryReadGitmodule(workbenchRepositoryPath, submoduleRelativePath, out var submoduleName, out var submoduleUrl);
        // An optional submodule absent from .gitmodules is skipped entirely, with no message and
        // no reset.
        if (optional && !gitmodulesMatch)
            return null;

        // .gitmodules paths use forward slashes, so they are converted to the platform separator
        // before being joined to the workbench root.
        var submodulePath = Path.Combine(workbenchRepositoryPath, submoduleRelativePath.Replace('/', Path.DirectorySeparatorChar));

        if (gitmodulesMatch)
        {
            var sync = await _gitCli.RunAsync(
                workbenchRepositoryPath,
                ["submodule", "sync", "--", submoduleRelativePath],
                cancellationToken).ConfigureAwait(false);
            // A sync failure is only noted, because the clone step below repoints origin or clones
            // from the URL read from .gitmodules anyway.
            if (!sync.IsSuccess)
                messages.Add($"Could not sync {logLabel} submodule URL from .gitmodules; cloning '{submoduleUrl}' directly.");

            var clone = await EnsureCloneFromConfiguredUrlAsync(
                workbenchRepositoryPath,
                submodulePath,
                submoduleRelativePath,
                submoduleName,
                submoduleUrl,
                logLabel,
                messages,
                cancellationToken).ConfigureAwait(false);
            if (clone is not null)
                return clone;
        }

        // Also reached when the submodule has no .gitmodules entry; nothing was cloned then, so
        // the directory must already exist.
        if (!Directory.Exists(submodulePath))
        {
            messages.Add(logLabel + " path does not exist: " + submodulePath);
            return new WorkspaceOperationResult(false, messages);
        }

        // Keeps reset --hard and clean -fd from running in the workbench repository when the
        // submodule directory is a plain folder inside it.
        var gitTarget = await EnsureGitCommandsTargetSubmoduleAsync(submodulePath, logLabel, messages, cancellationToken).ConfigureAwait(false);
        if (gitTarget is not null)
            return gitTarget;

        var reset = await _gitCli.RunAsync(submodulePath, ["reset", "--hard"], cancellationToken).ConfigureAwait(false);
        if (!reset.IsSuccess)
        {
            messages.Add(FormatGitFailure("Could not reset " + logLabel + " submodule.", reset));
            return new WorkspaceOperationResult(false, messages);
        }

        // -fd removes untracked files and directories; without -x, ignored files are kept.
        var clean = await _gitCli.RunAsync(submodulePath, ["clean", "-fd"], cancellationToken).ConfigureAwait(false);
        if (!clean.IsSuccess)
        {
            messages.Add(FormatGitFailure("Could not clean " + logLabel + " submodule.", clean));
            return new WorkspaceOperationResult(false, messages);
        }

        messages.Add("Reset " + logLabel + " submodule.");
        return null;
    }

    /// <summary>
    /// Makes the submodule directory a repository cloned from the configured URL. An existing
    /// repository rooted at that directory keeps its contents and only has origin repointed.
    /// Anything else is deleted, along with the workbench's .git/modules data stored under both the
    /// submodule name and its path, and is replaced by a fresh git clone.
    /// </summary>
    private async Task<WorkspaceOperationResult?> EnsureCloneFromConfiguredUrlAsync(
        string workbenchRepositoryPath,
        string submodulePath,
        string submoduleRelativePath,
        string submoduleName,
        string submoduleUrl,
        string logLabel,
        List<string> messages,
        CancellationToken cancellationToken)
    {
        messages.Add($"Using {logLabel} remote '{submoduleUrl}'.");

        if (await IsGitRepositoryAtPathAsync(submodulePath, cancellationToken).ConfigureAwait(false))
        {
            var setUrl = await _gitCli.RunAsync(submodulePath, ["remote", "set-url", "origin", submoduleUrl], cancellationToken).ConfigureAwait(false);
            if (!setUrl.IsSuccess)
            {
                messages.Add(FormatGitFailure("Could not set " + logLabel + " origin URL.", setUrl));
                return new WorkspaceOperationResult(false, messages);
            }

            return null;
        }

        // Deletion happens only for a directory strictly below the workbench root, so an empty
        // relative path (which resolves to the root itself) or one such as ../x is refused.
        if (!IsSafeSubmoduleDeletionPath(workbenchRepositoryPath, submodulePath))
        {
            messages.Add("Could not reclone " + logLabel + ": submodule path is not under the workbench repository.");
            return new WorkspaceOperationResult(false, messages);
        }

        // Clears the directory and any stored module data under .git/modules for both the section
        // name and the path; paths that do not exist are skipped.
        TryDeleteGitDirectory(submodulePath);
        TryDeleteGitDirectory(GitModulesPath(workbenchRepositoryPath, submoduleName));
        TryDeleteGitDirectory(GitModulesPath(workbenchRepositoryPath, submoduleRelativePath));

        // Creates missing parent directories of the clone target; existing ones are left as they
        // are.
        var parentDirectory = Path.GetDirectoryName(submodulePath);
        if (!string.IsNullOrWhiteSpace(parentDirectory))
            Directory.CreateDirectory(parentDirectory);

        messages.Add($"Cloning {logLabel} from '{submoduleUrl}'.");
        // Runs from the workbench root with the relative path as the target; -- keeps a URL that
        // begins with a dash from being read as an option.
        var clone = await _gitCli.RunAsync(
            workbenchRepositoryPath,
            ["clone", "--", submoduleUrl, submoduleRelativePath],
            cancellationToken).ConfigureAwait(false);
        if (!clone.IsSuccess)
        {
            messages.Add(FormatGitFailure("Could not clone " + logLabel + ".", clone));
            return new WorkspaceOperationResult(false, messages);
        }

        return null;
    }

    /// <summary>
    /// switch -C creates master or moves an existing local master to the commit, whatever it
    /// pointed at before, and leaves HEAD on the branch rather than detached.
    /// </summary>
    private async Task<GitCliResult> CheckoutMasterAsync(string submodulePath, string targetCommit, CancellationToken cancellationToken)
        => await _gitCli.RunAsync(submodulePath, ["switch", "-C", NormeRexVersionRefResolver.MasterBranchName, targetCommit], cancellationToken).ConfigureAwait(false);

    /// <summary>
    /// Resolves the version ref to a commit and the name that matched. Master prefers
    /// origin/master, refreshed by the fetch, over local master. Other refs try each candidate in
    /// order; for each one the method tries the ^{commit} form, then the bare name, then
    /// origin/&lt;name&gt;. The first hit wins, so earlier candidates beat later ones.
    /// </summary>
    private async Task<ResolvedGitRef?> TryRevParseAsync(
        string submodulePath,
        NormeRexVersionRef versionRef,
        CancellationToken cancellationToken)
    {
        if (versionRef.Kind == NormeRexVersionRefKind.MasterBranch)
        {
            var remoteMaster = await RevParseVerifyAsync(submodulePath, "origin/" + NormeRexVersionRefResolver.MasterBranchName, cancellationToken).ConfigureAwait(false);
            if (remoteMaster is not null)
                return new ResolvedGitRef(remoteMaster, NormeRexVersionRefResolver.MasterBranchName);

            var localMaster = await RevParseVerifyAsync(submodulePath, NormeRexVersionRefResolver.MasterBranchName, cancellationToken).ConfigureAwait(false);
            if (localMaster is not null)
                return new ResolvedGitRef(localMaster, NormeRexVersionRefResolver.MasterBranchName);

            return null;
        }

        foreach (var candidate in NormeRexVersionRefResolver.CandidateGitRefs(versionRef))
        {
            // ^{commit} peels an annotated tag to the commit it points at, so the returned SHA is
            // comparable with HEAD rather than being the tag object's own SHA.
            var commit =
                await RevParseVerifyAsync(submodulePath, candidate + "^{commit}", cancellationToken).ConfigureAwait(false)
                ?? await RevParseVerifyAsync(submodulePath, candidate, cancellationToken).ConfigureAwait(false)
                ?? await RevParseVerifyAsync(submodulePath, "origin/" + candidate, cancellationToken).ConfigureAwait(false);
            if (commit is not null)
                return new ResolvedGitRef(commit, candidate);
        }

        return null;
    }

    private async Task<string?> RevParseHeadAsync(string path, CancellationToken cancellationToken)
        => await RevParseVerifyAsync(path, "HEAD", cancellationToken).ConfigureAwait(false);

    /// <summary>
    /// True only when the directory exists and git reports it as its own repository root; a plain
    /// folder inside the workbench reports the workbench root and so returns false.
    /// </summary>
    private async Task<bool> IsGitRepositoryAtPathAsync(string expectedRepositoryRoot, CancellationToken cancellationToken)
    {
        if (!Directory.Exists(expectedRepositoryRoot))
            return false;

        var toplevel = await RevParseTopLevelAsync(expectedRepositoryRoot, cancellationToken).ConfigureAwait(false);
        return toplevel is not null
            && string.Equals(toplevel, NormalizeFullPath(expectedRepositoryRoot), StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Returns null when git commands may run in the directory; otherwise records why not (no
    /// repository at all, or a different toplevel) and returns a failed result.
    /// </summary>
    private async Task<WorkspaceOperationResult?> EnsureGitCommandsTargetSubmoduleAsync(
        string submodulePath,
        string logLabel,
        List<string> messages,
        CancellationToken cancellationToken)
    {
        if (await IsGitRepositoryAtPathAsync(submodulePath, cancellationToken).ConfigureAwait(false))
            return null;

        var toplevel = await RevParseTopLevelAsync(submodulePath, cancellationToken).ConfigureAwait(false);
        var reason = toplevel is null
            ? "no git repository was found at that path"
            : $"git toplevel is '{toplevel}' instead of '{NormalizeFullPath(submodulePath)}'";

        messages.Add($"Refusing git commands for {logLabel}: {reason}.");
        return new WorkspaceOperationResult(false, messages);
    }

    /// <summary>
    /// Repository root containing the path, passed through NormalizeFullPath so git's forward-slash
    /// output compares with local paths; null when git fails, such as outside any repository.
    /// </summary>
    private async Task<string?> RevParseTopLevelAsync(string path, CancellationToken cancellationToken)
    {
        var result = await _gitCli.RunAsync(path, ["rev-parse", "--show-toplevel"], cancellationToken).ConfigureAwait(false);
        return result.IsSuccess ? NormalizeFullPath(result.StandardOutput.Trim()) : null;
    }

    /// <summary>
    /// True only when the submodule path lies strictly below the workbench root. With root /wb,
    /// /wb/ext/g3 passes and /wb itself fails. /wbx/g3 also fails, because the prefix includes the
    /// trailing separator. Case is ignored.
    /// </summary>
    private static bool IsSafeSubmoduleDeletionPath(string workbenchRepositoryPath, string submodulePath)
    {
        var workbenchRoot = NormalizeFullPath(workbenchRepositoryPath);
        var submodulePathFull = NormalizeFullPath(submodulePath);
        if (string.Equals(workbenchRoot, submodulePathFull, StringComparison.OrdinalIgnoreCase))
            return false;

        return submodulePathFull.StartsWith(workbenchRoot + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase)
            || submodulePathFull.StartsWith(workbenchRoot + Path.AltDirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Makes a path absolute and drops trailing separators, so /wb/ and /wb compare equal.
    /// </summary>
    private static string NormalizeFullPath(string path)
        => Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);

    /// <summary>
    /// Trimmed object SHA for the name, or null when the name does not resolve or git fails;
    /// --verify requires exactly one resolvable name.
    /// </summary>
    private async Task<string?> RevParseVerifyAsync(string path, string refName, CancellationToken cancellationToken)
    {
        var result = await _gitCli.RunAsync(path, ["rev-parse", "--verify", refName], cancellationToken).ConfigureAwait(false);
        return result.IsSuccess ? result.StandardOutput.Trim() : null;
    }

    /// <summary>
    /// Line-based .gitmodules reader that returns the name and url of the first section whose path
    /// equals the given relative path exactly (ordinal, case-sensitive). A section is judged only
    /// when the next header or the end of the file is reached, because its keys follow its header.
    /// Only keys written as path = and url = with single spaces are recognised.
    /// </summary>
    private static bool TryReadGitmodule(
        string workbenchRepositoryPath,
        string submoduleRelativePath,
        out string name,
        out string url)
    {
        name = string.Empty;
        url = string.Empty;
        var gitmodulesPath = Path.Combine(workbenchRepositoryPath, ".gitmodules");
        if (!File.Exists(gitmodulesPath))
            return false;

        string? currentName = null;
        string? currentPath = null;
        string? currentUrl = null;

        foreach (var rawLine in File.ReadLines(gitmodulesPath))
        {
            var line = rawLine.Trim();
            if (line.StartsWith("[submodule ", StringComparison.Ordinal))
            {
                // Evaluates the section that just ended before starting the new one.
                if (TryMatchGitmodule(currentName, currentPath, currentUrl, submoduleRelativePath, out name, out url))
                    return true;

                currentName = ParseSubmoduleName(line);
                currentPath = null;
                currentUrl = null;
                continue;
            }

            if (line.StartsWith("path = ", StringComparison.Ordinal))
            {
                currentPath = line.Substring("path = ".Length).Trim();
                continue;
            }

            if (line.StartsWith("url = ", StringComparison.Ordinal))
                currentUrl = line.Substring("url = ".Length).Trim();
        }

        // The last section has no following header, so it is evaluated after the loop.
        return TryMatchGitmodule(currentName, currentPath, currentUrl, submoduleRelativePath, out name, out url);
    }

    private static bool TryMatchGitmodule(
        string? name,
        string? path,
        string? url,
        string submoduleRelativePath,
        out string matchedName,
        out string matchedUrl)
    {
        matchedName = string.Empty;
        matchedUrl = string.Empty;
        // A section matches only with an exact path and a non-blank name and url, so a header
        // without a quoted name never matches.
        if (!string.Equals(path, submoduleRelativePath, StringComparison.Ordinal)
            || string.IsNullOrWhiteSpace(name)
            || string.IsNullOrWhiteSpace(url))
        {
            return false;
        }

        matchedName = name;
        matchedUrl = url;
        return true;
    }

    /// <summary>
    /// Takes the text between the first and last double quote, so [submodule "ext/g3"] yields
    /// ext/g3; no quotes, or a single one, gives null.
    /// </summary>
    private static string? ParseSubmoduleName(string submoduleHeader)
    {
        var start = submoduleHeader.IndexOf('"');
        var end = submoduleHeader.LastIndexOf('"');
        if (start < 0 || end <= start)
            return null;

        return submoduleHeader.Substring(start + 1, end - start - 1);
    }

    /// <summary>
    /// Where git keeps a submodule's repository data inside the workbench:
    /// .git/modules/&lt;name&gt;, with slashes in the name turned into platform separators.
    /// </summary>
    private static string GitModulesPath(string workbenchRepositoryPath, string submoduleName)
        => Path.Combine(
            workbenchRepositoryPath,
            ".git",
            "modules",
            submoduleName.Replace('/', Path.DirectorySeparatorChar));

    /// <summary>
    /// Deletes a file or a directory tree at the path, and does nothing when neither exists.
    /// Attributes are reset to Normal first because deletes fail on read-only files on Windows, and
    /// git stores object files read-only. File system errors are not caught and propagate to the
    /// caller.
    /// </summary>
    private static void TryDeleteGitDirectory(string path)
    {
        if (File.Exists(path))
        {
            File.SetAttributes(path, FileAttributes.Normal);
            File.Delete(path);
            return;
        }

        if (!Directory.Exists(path))
            return;

        foreach (var file in Directory.GetFiles(path, "*", SearchOption.AllDirectories))
            File.SetAttributes(file, FileAttributes.Normal);

        Directory.Delete(path, recursive: true);
    }

    /// <summary>
    /// Appends git's standard error to the prefix, or standard output when stderr is blank, or
    /// nothing when both are blank.
    /// </summary>
    private static string FormatGitFailure(string prefix, GitCliResult result)
    {
        var detail = string.IsNullOrWhiteSpace(result.StandardError) ? result.StandardOutput : result.StandardError;
        return string.IsNullOrWhiteSpace(detail) ? prefix : prefix + " " + detail;
    }

    /// <summary>
    /// First seven characters of a SHA for display; shorter strings are returned whole.
    /// </summary>
    private static string ShortSha(string fullSha)
        => fullSha.Length >= 7 ? fullSha[..7] : fullSha;

    /// <summary>
    /// Commit SHA paired with the candidate name that produced it.
    /// </summary>
    private readonly record struct ResolvedGitRef(string Commit, string GitRef);
}
