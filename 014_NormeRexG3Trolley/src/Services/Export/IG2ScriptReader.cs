/*
 * A contract for an async read of G2 scripts from a connection string into a read-only list.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace NormeRex.G3.Trolley.Services.Export;

public interface IG2ScriptReader
{
    Task<IReadOnlyList<G2Script>> ReadAllAsync(string connectionString, CancellationToken cancellationToken = default);
}
