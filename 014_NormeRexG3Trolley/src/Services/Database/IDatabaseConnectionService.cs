/*
 * Async database checks that each take a connection string and an optional cancellation token. Two
 * methods return a DatabaseConnectionCheckResult, one for G3 and one for G2. A third returns a
 * nullable bool for a user identified by Guid.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace NormeRex.G3.Trolley.Services.Database;

public interface IDatabaseConnectionService
{
    Task<DatabaseConnectionCheckResult> CheckG3Async(string connectionString, CancellationToken cancellationToken = default);

    Task<DatabaseConnectionCheckResult> CheckG2Async(string connectionString, CancellationToken cancellationToken = default);

    Task<bool?> UserCanExportScriptDocumentationAsync(string connectionString, Guid userId, CancellationToken cancellationToken = default);
}
