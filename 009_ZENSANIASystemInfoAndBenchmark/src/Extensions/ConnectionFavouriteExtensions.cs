using Microsoft.Data.SqlClient;
using ZENSANIA.Cryptor;
using ZENSANIA.DataTransfer.DTO.Launcher;

namespace ZENSANIA.SystemInfoAndBenchmark.Extensions
{
    /// <summary>
    /// Builds SQL Server connection strings from saved connection favourites.
    /// </summary>
    public static class ConnectionFavouriteExtensions
    {
        /// <summary>
        /// Server (with its named instance, if any), database and login of the favourite as a connection string.
        /// </summary>
        public static string GetConnectionString(this ConnectionFavourite connection)
        {
            var server = connection.SqlServer?.Server ?? connection.SqlServer?.ServerName;
            var builder = new SqlConnectionStringBuilder
            {
                DataSource = string.IsNullOrWhiteSpace(connection.SqlServer?.Instance) ? server : $"{server}\\{connection.SqlServer.Instance}",
                InitialCatalog = connection.Database?.DatabaseName ?? string.Empty,
                IntegratedSecurity = connection.SqlServer?.Authentication?.IntegratedSecurity ?? false,
                TrustServerCertificate = true
            };
            if (!builder.IntegratedSecurity)
            {
                builder.UserID = connection.SqlServer?.Authentication?.Username ?? string.Empty;
                builder.Password = PasswordCryptor.Decrypt(connection.SqlServer?.Authentication?.EncryptedPassword) ?? string.Empty;
            }

            return builder.ConnectionString;
        }
    }
}
