/*
 * Holds catalog entries or an error text; success means that text is null or empty.
 */
namespace NormeRex.G3.Trolley.Services.Workbench
{
    public sealed record CustomerScriptRepositoryCatalogResult(
        IReadOnlyList<CustomerScriptRepositoryEntry> Repositories,
        string? ErrorMessage)
    {
        public bool IsSuccess => string.IsNullOrEmpty(ErrorMessage);
    }
}
