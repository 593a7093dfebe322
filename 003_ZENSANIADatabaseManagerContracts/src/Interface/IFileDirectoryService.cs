using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ZENSANIA.DatabaseManager.Contracts.Model;

namespace ZENSANIA.DatabaseManager.Contracts.Interface
{
    /// <summary>
    /// Scans destination paths for backup files.
    /// </summary>
    public interface IFileDirectoryService
    {
        /// <summary>
        /// Scans one destination path; a null path gives an empty result.
        /// </summary>
        Task<DirectoryScanResult> ScanDestinationPathAsync(DestinationPath path, CancellationToken cancellationToken = default);

        /// <summary>
        /// Scans several destination paths; null entries are skipped.
        /// </summary>
        Task<IReadOnlyList<DirectoryScanResult>> ScanDestinationPathsAsync(IEnumerable<DestinationPath> paths, CancellationToken cancellationToken = default);
    }
}
