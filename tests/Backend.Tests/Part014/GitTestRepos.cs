/*
 * Gives each test a temporary root in which it builds bare git repositories and runs the git
 * command line synchronously. CreateBareRepository commits files in a working folder and clones
 * that folder bare. Git runs any git command in a given folder and either returns its output or
 * throws. Dispose removes the whole root.
 */
#nullable enable
using System.Diagnostics;

namespace Backend.Tests.Part014;

/// <summary>
/// Temp folder with local git repositories for the Trolley jobs; deleted on dispose.
/// </summary>
internal sealed class GitTestRepos : IDisposable
{
    public GitTestRepos()
    {
        // A Guid in N format gives each instance its own root, so tests do not share repositories.
        Root = Path.Combine(Path.GetTempPath(), "trolley-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Root);
    }

    public string Root { get; }

    public string PathOf(string name) => Path.Combine(Root, name);

    /// <summary>
    /// Makes a bare repository whose master holds the given files, and returns its path.
    /// </summary>
    public string CreateBareRepository(string name, IReadOnlyDictionary<string, string> files, params string[] tags)
    {
        // The working folder stays under Root next to its bare clone and is removed with it.
        string work = PathOf(name + "-work");
        Directory.CreateDirectory(work);
        Git(work, "init", "-q", "-b", "master");
        foreach (var (relativePath, content) in files)
        {
            string path = Path.Combine(work, relativePath);
            // Creates the nested folders that paths like src/Calc/... need before the file is
            // written.
            Directory.CreateDirectory(Path.GetDirectoryName(path)!);
            File.WriteAllText(path, content);
        }

        Git(work, "add", "-A");
        Git(work, "commit", "-q", "-m", "initial");
        foreach (string tag in tags)
        {
            // Each tag is placed on the single commit and carried into the bare clone.
            Git(work, "tag", tag);
        }

        string bare = PathOf(name + ".git");
        Git(Root, "clone", "-q", "--bare", work, bare);
        return bare;
    }

    public static string Git(string workingDirectory, params string[] arguments)
    {
        var startInfo = new ProcessStartInfo("git")
        {
            WorkingDirectory = workingDirectory,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        // The identity is passed with -c so commits work on machines where git has no user
        // configured.
        startInfo.ArgumentList.Add("-c");
        startInfo.ArgumentList.Add("user.name=Trolley Test");
        startInfo.ArgumentList.Add("-c");
        startInfo.ArgumentList.Add("user.email=trolley@test.invalid");
        // ArgumentList passes each argument unchanged, so spaces and quotes in paths need no
        // escaping.
        foreach (string argument in arguments)
        {
            startInfo.ArgumentList.Add(argument);
        }

        using var process = Process.Start(startInfo)!;
        string output = process.StandardOutput.ReadToEnd();
        string error = process.StandardError.ReadToEnd();
        process.WaitForExit();
        if (process.ExitCode != 0)
        {
            // A non-zero exit becomes an exception that carries stderr, so a failed setup step
            // stops the test with git's message.
            throw new InvalidOperationException($"git {string.Join(' ', arguments)} failed: {error}");
        }

        return output;
    }

    public void Dispose()
    {
        // If deletion fails with an IOException, the folder is left behind and the test still
        // passes.
        try
        {
            // Git marks its object files read-only, and Directory.Delete fails on read-only files
            // on Windows, so the attributes are reset first.
            foreach (string file in Directory.EnumerateFiles(Root, "*", SearchOption.AllDirectories))
            {
                File.SetAttributes(file, FileAttributes.Normal);
            }

            Directory.Delete(Root, true);
        }
        catch (IOException)
        {
        }
    }
}
