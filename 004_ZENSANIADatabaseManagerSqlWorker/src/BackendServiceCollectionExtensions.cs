/*
 * Registers the file-directory and database-manager services as singletons on a dependency
 * injection collection, and returns that same collection so registration calls can be chained.
 */
using ZENSANIA.DatabaseManager.Contracts.Interface;
using ZENSANIA.DatabaseManager.SqlWorker.Services;
using Microsoft.Extensions.DependencyInjection;

namespace ZENSANIA.DatabaseManager.SqlWorker;

public static class BackendServiceCollectionExtensions
{
    public static IServiceCollection AddDatabaseManagerBackend(this IServiceCollection services)
    {
        // As singletons, each container resolves one instance of each service and hands it to
        // every consumer.
        services.AddSingleton<IFileDirectoryService, FileDirectoryService>();
        services.AddSingleton<IDatabaseManagerService, DatabaseManagerService>();
        return services;
    }
}
