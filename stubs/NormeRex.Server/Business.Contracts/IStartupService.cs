// Stand-in for the NormeRex server layer (not part of this repository): only what Trolley's Hosting code calls.
namespace ZENSANIA.NormeRex.Business.Contracts.Services
{
    /// <summary>
    /// Start-up settings of the business layer.
    /// </summary>
    public interface IStartupService
    {
        /// <summary>
        /// Points the business layer at a database.
        /// </summary>
        void ChangeConnectionString(string connectionString);
    }
}
