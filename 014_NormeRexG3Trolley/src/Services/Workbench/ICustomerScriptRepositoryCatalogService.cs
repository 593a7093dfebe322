namespace NormeRex.G3.Trolley.Services.Workbench;

/// <summary>
/// Loads customer/repository options from the Scripts SQL Server database.
/// </summary>
public interface ICustomerScriptRepositoryCatalogService
{
    /// <summary>
    /// Loads the customer and repository options for the picker from the Scripts database. Failures
    /// come back in the result object.
    /// </summary>
    Task<CustomerScriptRepositoryCatalogResult> LoadCatalogAsync(
        CancellationToken cancellationToken = default);
}
