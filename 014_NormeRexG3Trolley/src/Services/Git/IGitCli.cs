/*
 * A contract for one async command-line run with an argument list and a nullable working
 * directory, returning a GitCliResult.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace NormeRex.G3.Trolley.Services.Git;

public interface IGitCli
{
    Task<GitCliResult> RunAsync(
        string? workingDirectory,
        IReadOnlyList<string> arguments,
        CancellationToken cancellationToken = default);
}
