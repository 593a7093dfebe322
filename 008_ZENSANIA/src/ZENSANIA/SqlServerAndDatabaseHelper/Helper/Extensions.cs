using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.FileManagementHelper.Helper;
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using Microsoft.SqlServer.Management.Smo;

namespace ZENSANIA.SqlServerAndDatabaseHelper.Helper
{
    public static class Extensions
    {
        public static string AddSlash(this string path)
        {
            if (path == null)
                return null;

            // Only the platform separator is trimmed, but a backslash is always appended, so on
            // Windows "C:\a\\" becomes "C:\a\".
            return path.TrimEnd(System.IO.Path.DirectorySeparatorChar) + @"\";
        }

        public static string RemoveTrailingSlashes(this string path)
        {
            return path?.TrimEnd(System.IO.Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// Copies the result field by field and turns any held exception into an ExceptionDto, so
        /// the copy carries transferable data instead of a live exception.
        /// </summary>
        public static OperationResult ToOperationResult(this OperationResult operationResult) =>
            new OperationResult()
            {
                ExceptionDto = operationResult.GetException() != null ? new ExceptionDto(operationResult.GetException()) : null,
                DetailedMessage = operationResult.DetailedMessage,
                Successful = operationResult.Successful,
                ShortMessage = operationResult.ShortMessage,
                ThrowException = operationResult.ThrowException
            };


        /// <summary>
        /// Converts a <see cref="Version"/> of a SQL Server instance to its corresponding
        /// <see cref="SqlServerVersion"/> enumeration value from the Microsoft SQL Server Management Objects (SMO) library.
        /// 
        /// SMO Reference: https://learn.microsoft.com/en-us/dotnet/api/microsoft.sqlserver.management.smo.sqlserverversion
        /// </summary>
        /// <param name="version">
        /// The <see cref="Version"/> representing the SQL Server instance version,
        /// typically retrieved from the SQL Server property "ProductVersion".
        /// Example version string: "16.0.4095.4" (SQL Server 2022).
        /// 
        /// Version format: Major.Minor.Build.Revision
        /// </param>
        /// <returns>
        /// A <see cref="SqlServerVersion"/> corresponding to the major and minor components of the version.
        /// Returns null if the version does not match any known SQL Server version.
        /// 
        /// Mapped values:
        /// - 11.0 → <see cref="SqlServerVersion.Version110"/> (SQL Server 2012)
        /// - 12.0 → <see cref="SqlServerVersion.Version120"/> (SQL Server 2014)
        /// - 13.0 → <see cref="SqlServerVersion.Version130"/> (SQL Server 2016)
        /// - 14.0 → <see cref="SqlServerVersion.Version140"/> (SQL Server 2017)
        /// - 15.0 → <see cref="SqlServerVersion.Version150"/> (SQL Server 2019)
        /// - 16.0 → <see cref="SqlServerVersion.Version160"/> (SQL Server 2022)
        /// - 17.0 → <see cref="SqlServerVersion.Version170"/> (SQL Server 2025)
        /// </returns>
        /// <remarks>
        /// Use the returned <see cref="SqlServerVersion"/> value to set the
        /// <c>ScriptingOptions.TargetServerVersion</c> when generating SQL scripts with SMO.
        /// </remarks>
        public static SqlServerVersion? ToSqlServerVersion(this Version version)
        {
            // A null version is not checked here and throws NullReferenceException, unlike
            // ToCompatibilityLevel.
            return version.Major switch
            {
                08 => SqlServerVersion.Version80,  //	SQL Server 2000	SQL Server version 8.x and SQL Server 2000 SQL Server 2005 Express Edition.
                09 => SqlServerVersion.Version90,  //	SQL Server 2005	SQL Server version 9.x
                10 => version.Minor == 50 ? SqlServerVersion.Version105 : SqlServerVersion.Version100,  //	SQL Server 2008 / SQL Server 2008 R2	SQL Server 2008 R2 version is also shown as SQL Server 2008 version 10.x, for
                11 => SqlServerVersion.Version110, //	SQL Server 2012 SQL Server 2012 version 11.x
                12 => SqlServerVersion.Version120, //	SQL Server 2014	SQL Server 2014 version 12.x
                13 => SqlServerVersion.Version130, //	SQL Server 2016	SQL Server 2016 version 13.x
                14 => SqlServerVersion.Version140, //	SQL Server 2017	SQL Server 2017 version 14.x
                15 => SqlServerVersion.Version150, //	SQL Server 2019	SQL Server 2019 version 15.x
                16 => SqlServerVersion.Version160, //	SQL Server 2022 SQL Server 2022 version 16.x
                17 => SqlServerVersion.Version170, //	SQL Server 2025	SQL Server 2025 version 17.x
                _ => null
            };
        }

        public static int? ToCompatibilityLevel(this Version version)
        {
            // Null input gives null, and majors outside 8 to 17 also give null, which
            // GetSupportedLevels then treats as unbounded.
            return version == null ? null : version.Major switch
            {
                08 => 80,    //	SQL Server 2000 SQL Server version 8.x
                09 => 90,    //	SQL Server 2005 SQL Server version 9.x
                10 => version.Minor == 50 ? 105 : 100,    // SQL Server 2008 / SQL Server 2008 R2 SQL Server 2008 R2 version is, SQL Server 2008 version 10.x
                11 => 110,    // SQL Server 2012	SQL Server 2012 version 11.x
                12 => 120,    // SQL Server 2014	SQL Server 2014 version 12.x
                13 => 130,    // SQL Server 2016	SQL Server 2016 version 13.x
                14 => 140,    // SQL Server 2017	SQL Server 2017 version 14.x
                15 => 150,    // SQL Server 2019	SQL Server 2019 version 15.x
                16 => 160,    // SQL Server 2022	SQL Server 2022 version 16.x
                17 => 170,    // SQL Server 2025	SQL Server 2025 version 17.x
                _ => (int?)null
            };
        }

        public static void WriteStringToStream(this ZipArchive archive, string pathInZip, string content)
        {
            // Blank content produces no entry at all, so readers must handle a missing file.
            if(string.IsNullOrWhiteSpace(content))
                return;
            
            // Content is encoded as UTF-8, like the scripts in ScriptHelper.
            ZipExtensions.PutNextEntry(archive, pathInZip, Encoding.UTF8.GetBytes(content));
        }

        public static string ToVersionName(this SqlServerVersion version)
        {
            return ToVersionName((SqlServerVersion?) version);
        }

        /// <summary>
        /// Both a null version and any enum value not listed below give "Unknown Version".
        /// </summary>
        public static string ToVersionName(this SqlServerVersion? version)
        {
            if (version.HasValue)
                switch (version.Value)
                {
                    case SqlServerVersion.Version80:
                        return "SQL Server 2000";
                    case SqlServerVersion.Version90:
                        return "SQL Server 2005";
                    case SqlServerVersion.Version100:
                        return "SQL Server 2008";
                    case SqlServerVersion.Version105:
                        return "SQL Server 2008 R2";
                    case SqlServerVersion.Version110:
                        return "SQL Server 2012";
                    case SqlServerVersion.Version120:
                        return "SQL Server 2014";
                    case SqlServerVersion.Version130:
                        return "SQL Server 2016";
                    case SqlServerVersion.Version140:
                        return "SQL Server 2017";
                    case SqlServerVersion.Version150:
                        return "SQL Server 2019";
                    case SqlServerVersion.Version160:
                        return "SQL Server 2022";
                    case SqlServerVersion.Version170:
                        return "SQL Server 2025";
                    default:
                        return "Unknown Version";
                }
            
             return "Unknown Version";
        }
    }
}
