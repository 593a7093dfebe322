// Stand-in for the NormeRex server layer (not part of this repository): only what Trolley's Hosting code calls.
namespace ZENSANIA.NormeRex.Server.DataAccess.Persistence.Data
{
    /// <summary>
    /// Holds the connection string the repositories use.
    /// </summary>
    public static class DataRepository
    {
        /// <summary>
        /// Connection string of the G3 database.
        /// </summary>
        public static string ConnectionString { get; private set; }

        /// <summary>
        /// Points every repository at another database.
        /// </summary>
        public static void ChangeConnectionString(string connectionString)
        {
            ConnectionString = connectionString;
        }
    }
}
