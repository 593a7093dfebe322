/*
 * A contract for an async read of G2 Excel templates from a connection string into a
 * G2ExcelTemplateReadResult.
 */
using System.Threading;
using System.Threading.Tasks;

namespace NormeRex.G3.Trolley.Services.Export;

public interface IG2ExcelTemplateReader
{
    Task<G2ExcelTemplateReadResult> ReadAllAsync(string connectionString, CancellationToken cancellationToken = default);
}
