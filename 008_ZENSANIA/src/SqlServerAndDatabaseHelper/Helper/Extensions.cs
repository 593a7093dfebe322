/*
 * Small extension helpers for the database backup code: they normalize trailing path separators,
 * copy a file-management operation result into the shared OperationResult DTO, map a server
 * Version to an SMO SqlServerVersion and that enum to a display name, and write a UTF-8 text entry
 * into a ZipOutputStream. The methods are independent and keep no state, and the two ToVersionName
 * overloads share one switch.
 */
using System;
using System.IO;
using System.Text;
using ZENSANIA.DataTransfer.DTO.Common;
using Ionic.Zip;
using Microsoft.SqlServer.Management.Smo;

namespace SqlServerAndDatabaseHelper.Helper
{
    public static class Extensions
    {
        /// <summary>
        /// Fügt am Ende einen Slash ein, falls keiner vorhanden ist.
        /// </summary>
        public static string? AddSlash(this string path)
        {
            // A null path returns null rather than throwing, even though the parameter is declared
            // non-nullable.
            if (path == null)
            {
                return null;
            }
            // All trailing platform separators are trimmed before exactly one backslash is
            // appended, so C:\data\\ and C:\data both become C:\data\.
            return path.TrimEnd(Path.DirectorySeparatorChar) + "\\";
        }

        public static string? RemoveTrailingSlashes(this string? path)
        {
            // Removes every trailing separator, not just one, and a null path passes through as
            // null.
            return path?.TrimEnd(Path.DirectorySeparatorChar);
        }

        public static OperationResult ToOperationResult(this ZENSANIA.FileManagementHelper.Model.OperationResult operationResult)
        {
            // Copies each field one to one and wraps the exception in an ExceptionDto only when
            // one is present, so ExceptionDto stays null for results without an exception.
            return new OperationResult
            {
                ExceptionDto = operationResult.Exception != null ? new ExceptionDto(operationResult.Exception) : null,
                DetailedMessage = operationResult.DetailedMessage,
                Successful = operationResult.Successful,
                ShortMessage = operationResult.ShortMessage,
                ThrowException = operationResult.ThrowException
            };
        }

        public static SqlServerVersion? ToSqlServerVersion(this Version version)
        {
            // Only Major decides the mapping, except for 10, where Minor picks out the R2 release:
            // 10.50 gives Version105 and 10.0 gives Version100.
            switch (version.Major)
            {
                case 8:
                    return SqlServerVersion.Version80;
                case 9:
                    return SqlServerVersion.Version90;
                // This guarded case must stay above the plain case 10, because below it the
                // guarded case could never match.
                case 10 when version.Minor == 50:
                    return SqlServerVersion.Version105;
                case 10:
                    return SqlServerVersion.Version100;
                case 11:
                    return SqlServerVersion.Version110;
                case 12:
                    return SqlServerVersion.Version120;
                case 13:
                    return SqlServerVersion.Version130;
                case 14:
                    return SqlServerVersion.Version140;
                case 15:
                    return SqlServerVersion.Version150;
                default:
                    // Majors outside 8 to 15 give null instead of throwing.
                    return null;
            }
        }

        public static void WriteStringToStream(this ZipOutputStream zipFileStream, string pathInZip, string content)
        {
            // Empty or whitespace content creates no zip entry at all, so no empty files appear in
            // the archive.
            if (string.IsNullOrWhiteSpace(content))
            {
                return;
            }
            // PutNextEntry must come before Write, since the bytes go into the entry opened last.
            zipFileStream.PutNextEntry(pathInZip);
            var exceptionBytes = Encoding.UTF8.GetBytes(content);
            zipFileStream.Write(exceptionBytes, 0, exceptionBytes.Length);
        }

        public static string ToVersionName(this SqlServerVersion version)
        {
            // Casts to the nullable type so both overloads share a single switch.
            return ToVersionName((SqlServerVersion?)version);
        }

        public static string ToVersionName(this SqlServerVersion? version)
        {
            if (version != null)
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
                }
            // Null and any enum value without a case fall through to this text.
            return "Unknown Version";
        }
    }
}
