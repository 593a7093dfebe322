/*
 * Builds the dependency-injection container once and exposes it statically. Configure registers
 * the database manager backend and builds the provider, and GetRequiredService resolves from that
 * provider, so Configure must run before any service is resolved.
 */
using ZENSANIA.DatabaseManager.Contracts.Interface;
using ZENSANIA.DatabaseManager.SqlWorker;
using Microsoft.Extensions.DependencyInjection;

namespace ZENSANIA.DatabaseManager.Helper
{
    public static class AppCompositionRoot
    {
        public static IServiceProvider Services { get; private set; }

        public static void Configure()
        {
            var services = new ServiceCollection();
            services.AddDatabaseManagerBackend();

            Services = services.BuildServiceProvider();
        }

        public static T GetRequiredService<T>() where T : notnull
        {
            // Gives a clear message instead of a null reference when resolution comes before
            // Configure.
            if (Services == null)
            {
                throw new InvalidOperationException("AppCompositionRoot.Configure() must be called before resolving services.");
            }

            return Services.GetRequiredService<T>();
        }
    }
}
