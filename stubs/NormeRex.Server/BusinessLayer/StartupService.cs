// Stand-in for the NormeRex server layer (not part of this repository): only what Trolley's Hosting code calls.
using ZENSANIA.NormeRex.Business.Contracts.Services;
using ZENSANIA.NormeRex.Server.DataAccess.Persistence.Data;

namespace ZENSANIA.NormeRex.Server.BusinessLayer
{
    /// <summary>
    /// Points the data access layer at the configured database.
    /// </summary>
    public class StartupService : IStartupService
    {
        /// <inheritdoc />
        public void ChangeConnectionString(string connectionString)
        {
            DataRepository.ChangeConnectionString(connectionString);
        }
    }
}
