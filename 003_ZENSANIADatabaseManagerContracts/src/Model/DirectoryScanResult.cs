/*
 * Result of scanning one destination path: the files found and errors keyed by string. Files
 * defaults to an empty array, while Errors has no default and may be null.
 */
using System;
using System.Collections.Generic;

namespace ZENSANIA.DatabaseManager.Contracts.Model;

public sealed class DirectoryScanResult
{
    public Guid DestinationPathId { get; init; }

    public DestinationPath Path { get; init; }

    public IReadOnlyList<ManagedFile> Files { get; init; } = Array.Empty<ManagedFile>();

    public IReadOnlyDictionary<string, Exception> Errors { get; init; }
}
