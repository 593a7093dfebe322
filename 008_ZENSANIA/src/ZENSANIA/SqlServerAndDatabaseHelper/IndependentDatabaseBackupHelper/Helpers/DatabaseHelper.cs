/*
 * Builds an empty database on the target server from a backup archive before its data is loaded.
 * It chooses the file location, issues CREATE DATABASE, points context.Database at the new
 * database, runs the schema scripts stored in the archive, and then runs the table structure
 * script that matches the server's version. The structure script's text encoding is not known in
 * advance, so DetectTextEncoding guesses it from byte order marks, UTF-8 byte patterns, zero-byte
 * counts or a charset declaration before the script is run.
 */
using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.FileManagementHelper.Helper;
using ZENSANIA.SqlServerAndDatabaseHelper.Helper;
using ZENSANIA.SqlServerAndDatabaseHelper.IndependentDatabaseBackupHelper.Model;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace ZENSANIA.SqlServerAndDatabaseHelper.IndependentDatabaseBackupHelper.Helpers
{
    public static class DatabaseHelper
    {
        /// <summary>
        ///     Creates new Database from data from backup
        /// </summary>
        public static OperationResult CreateDatabase(BackupperContext context,
            IndependentSqlRestoreSettings settings, ZipArchive archive, IndependentSqlBackupContent backupContent)
        {
            string databaseName = settings.DatabaseName;
            context.OnLog.Log(LogEntry.LogType.Preparing, "Creating Database " + databaseName);

            // Without a subfolder, the files go to the server's default data location (the master
            // database's folder where none is set) and no folder is created.
            var databasePath = (settings.WithoutSubfolder
                ? (string.IsNullOrEmpty(context.SmoServer.DefaultFile) ? context.SmoServer.MasterDBPath : context.SmoServer.DefaultFile)
                : GetDatabasePath(settings)).AddSlash();

            // Each name is escaped for where it appears: ] is doubled inside the bracketed
            // identifier and ' is doubled inside the N'...' literals. A name like O'Neil therefore
            // becomes O''Neil in the file names but stays as is in the brackets. Both the data
            // file and the log file are placed in databasePath and named after the database.
            var sqlDatabaseName = databaseName?.Replace("]", "]]");
            var sqlDatabaseLiteral = databaseName?.Replace("'", "''");
            var sqlDatabasePath = databasePath?.Replace("'", "''");

            var databasePathSql = $"USE [master]\r\n\r\n\r\nCREATE DATABASE [{sqlDatabaseName}]\r\n " +
                $"CONTAINMENT = NONE\r\n " +
                $"ON  PRIMARY \r\n" +
                $"( NAME = N'{sqlDatabaseLiteral}', FILENAME = N'{sqlDatabasePath}{sqlDatabaseLiteral}.mdf' , " +
                    $"MAXSIZE = UNLIMITED, FILEGROWTH = 1024KB )\r\n " +
                $"LOG ON \r\n" +
                $"( NAME = N'{sqlDatabaseLiteral}_log', FILENAME = N'{sqlDatabasePath}{sqlDatabaseLiteral}.ldf' , " +
                    $"MAXSIZE = 2048GB , FILEGROWTH = 10%)";

            // The folder is created through settings.SqlConnection before CREATE DATABASE runs, so
            // a failure here returns early with nothing created on the server.
            if (settings.WithoutSubfolder is false)
            {
                var folderResult = settings.SqlConnection.CreateFolder( databasePath);
                if (folderResult.Successful is false)
                {
                    return folderResult;
                }
            }

            // The statement runs on the SMO server connection, so errors surface as exceptions
            // rather than as a result. The new database is then looked up by
            // settings.DatabaseName.
            context.SmoServer.ConnectionContext.ExecuteNonQuery(databasePathSql);
            context.Database = context.SmoServer.Databases[settings.DatabaseName];

            // Schemas are created before the table script runs, and only those the new database
            // does not already have. Each schema's script is read as UTF-8 and run unchanged.
            if (backupContent.Schemata?.Any() == true)
            {
                context.OnLog.Log(LogEntry.LogType.Preparing, "Creating Schemas");
                foreach (var schema in backupContent.Schemata)
                {
                    if (context.Database.Schemas.Contains(schema.Name) == false)
                    {
                        using MemoryStream stream = new();
                        // Schema entries are matched by case-sensitive name with backslashes turned
                        // into slashes on both sides, and First throws if one is missing.
                        archive.Entries.First(x => x.FullName.Replace("\\", "/") == schema.Path.Replace("\\", "/"))
                            .Extract(stream);
                        var array = stream.ToArray();
                        var text = System.Text.Encoding.UTF8.GetString(array);
                        context.Database.ExecuteNonQuery(text);
                    }
                }
            }

            context.OnLog.Log(LogEntry.LogType.Preparing, "Creating Tables");
            // The structure script is picked by the server's version under the DbStructure folder.
            // If the archive has no script for that version, the method returns a failed result
            // instead of throwing.
            var databaseVersion = context.SmoServer.Version.ToSqlServerVersion();
            var schemaFileName = $"{context.Paths.DbStructure}/{databaseVersion}.sql";

            var entry = archive.Entries.FirstOrDefault(x =>
                string.Equals(x.FullName.Replace('\\', '/'), schemaFileName.Replace('\\', '/'), StringComparison.OrdinalIgnoreCase));

            if (entry == null)
            {
                return new OperationResult(false, $"Schema script for {databaseVersion} not found in backup archive.");
            }

            // The USE prefix makes the script's statements apply to the new database; it uses the
            // bracket-escaped name.
            string sql = "USE [" + sqlDatabaseName + "]\n";

            using MemoryStream schemaStream = new();
            entry.Extract(schemaStream);
            // Only the decoded text is used here; the returned Encoding is ignored.
            schemaStream.ToArray().DetectTextEncoding(out var schemaText);
            sql += schemaText;

            context.Database.ExecuteNonQuery(sql);

            return new OperationResult();
        }

        /// <summary>
        ///     Detect the byte order mark of a file and returns an appropriate encoding for the file.
        /// </summary>
        /// <param name="text">Returned text with detected encoding</param>
        /// <param name="taster">How many bytes to read and test, 0 = auto</param>
        private static Encoding DetectTextEncoding(this byte[] bytes, out string text, int taster = 1000)
        {
            // Read the BOM
            // Try read with BOM
            if ((bytes.Length >= 4) && (bytes[0] == 0x00) && (bytes[1] == 0x00) && (bytes[2] == 0xfe) &&
                (bytes[3] == 0xff))
            {
                // The four-byte marks are tested before the two-byte ones because FF FE 00 00 also
                // begins with FF FE, so testing the UTF-16 mark first would read a little-endian
                // UTF-32 file as UTF-16. This branch handles 00 00 FE FF, the big-endian UTF-32
                // mark. Every BOM branch skips the mark's bytes before decoding.
                text = Encoding.GetEncoding(12001).GetString(bytes, 4, bytes.Length - 4);
                return Encoding.GetEncoding(12001);
            }

            if ((bytes.Length >= 4) && (bytes[0] == 0xff) && (bytes[1] == 0xfe) && (bytes[2] == 0x00) &&
                (bytes[3] == 0x00))
            {
                text = Encoding.UTF32.GetString(bytes, 4, bytes.Length - 4);
                return Encoding.UTF32;
            }

            if ((bytes.Length >= 2) && (bytes[0] == 0xfe) && (bytes[1] == 0xff))
            {
                text = Encoding.BigEndianUnicode.GetString(bytes, 2, bytes.Length - 2);
                return Encoding.BigEndianUnicode;
            }

            if ((bytes.Length >= 2) && (bytes[0] == 0xff) && (bytes[1] == 0xfe))
            {
                text = Encoding.Unicode.GetString(bytes, 2, bytes.Length - 2);
                return Encoding.Unicode;
            }

            if ((bytes.Length >= 3) && (bytes[0] == 0xef) && (bytes[1] == 0xbb) && (bytes[2] == 0xbf))
            {
                text = Encoding.UTF8.GetString(bytes, 3, bytes.Length - 3);
                return Encoding.UTF8;
            }

            if ((bytes.Length >= 3) && (bytes[0] == 0x2b) && (bytes[1] == 0x2f) && (bytes[2] == 0x76))
            {
                text = Encoding.UTF7.GetString(bytes, 3, bytes.Length - 3);
                return Encoding.UTF7;
            }

            // If the buffer caller doesn't specify how many bytes should be used to figure out the encoding, 
            // then we will used the entire buffer by default
            if (taster == 0 || (taster > bytes.Length))
            {
                // An empty buffer leaves taster at 0, so every scan is skipped. The 0/0 ratios are
                // NaN and fail the threshold tests, and Encoding.Default returns an empty string.
                taster = bytes.Length;
            }

            // First check if there are any UTF8 chars above 127 in the first [taster] bytes
            var i = 0;
            var utf8 = false;

            // The scan stops four bytes before taster so the lookahead up to bytes[i+3] stays in
            // range. ASCII bytes are skipped, a valid two-, three- or four-byte sequence sets
            // utf8, and the first invalid lead byte clears it and ends the scan. Pure ASCII text
            // leaves utf8 false and falls through to the later tests.
            while (i < taster - 4)
            {
                if (bytes[i] <= 0x7F)
                {
                    i += 1;
                    continue;
                }

                if ((bytes[i] >= 0xC2) && (bytes[i] <= 0xDF) && (bytes[i + 1] >= 0x80) && (bytes[i + 1] < 0xC0))
                {
                    // Two byte
                    i += 2;
                    utf8 = true;
                    continue;
                }

                if (!((bytes[i] >= 0xE0) && (bytes[i] <= 0xF0) && (bytes[i + 1] >= 0x80) && (bytes[i + 1] < 0xC0) &&
                      (bytes[i + 2] >= 0x80) && (bytes[i + 2] < 0xC0)))
                {
                    if ((bytes[i] < 0xF0) || (bytes[i] > 0xF4) || (bytes[i + 1] < 0x80) || (bytes[i + 1] >= 0xC0) ||
                        (bytes[i + 2] < 0x80) || (bytes[i + 2] >= 0xC0) || (bytes[i + 3] < 0x80) || (bytes[i + 3] >= 0xC0))
                    {
                        // Not UTF8
                        utf8 = false;
                        break;
                    }

                    // Four byte
                    i += 4;
                    utf8 = true;
                    continue;
                }

                // Three byte
                i += 3;
                utf8 = true;
            }

            if (utf8)
            {
                // Once UTF-8 is detected, the whole buffer is decoded, not just the tasted part.
                text = Encoding.UTF8.GetString(bytes);
                return Encoding.UTF8;
            }

            // Many zero bytes at even offsets suggest big-endian UTF-16, since an ASCII character
            // like A is stored as 00 41; many at odd offsets suggest little-endian. The share is
            // taken over all taster bytes, so with taster 1000, 101 zero bytes at even offsets
            // gives 0.101, which is above the 0.1 threshold.
            var threshold = 0.1;
            var count = 0;

            // Use taster size instead of total file size (since a large file could 
            // otherwise require scanning of large amounts of file with little benefit
            // since we're looking for 0x0000 which should be found early if present).
            for (i = 0; i < taster; i += 2)
            {
                if (bytes[i] == 0x00)
                {
                    ++count;
                }
            }

            if ((double)count / taster > threshold)
            {
                text = Encoding.BigEndianUnicode.GetString(bytes);
                return Encoding.BigEndianUnicode;
            }

            count = 0;

            for (i = 1; i < taster; i += 2)
            {
                if (bytes[i] == 0x00)
                {
                    ++count;
                }
            }

            if ((double)count / taster > threshold)
            {
                text = Encoding.Unicode.GetString(bytes);
                return Encoding.Unicode;
            }

            // Search for charset so we can use an appropriate encoding.
            for (i = 0; i < (taster) - 9; ++i)
            {
                // Looks for a case-insensitive charset= or encoding= in the tasted bytes; the loop
                // bound keeps bytes[i+8] inside the buffer.
                var isCharset = ((bytes[i + 0] == 'c') || (bytes[i + 0] == 'C')) && ((bytes[i + 1] == 'h') || (bytes[i + 1] == 'H')) && ((bytes[i + 2] == 'a') || (bytes[i + 2] == 'A')) &&
                                ((bytes[i + 3] == 'r') || (bytes[i + 3] == 'R')) && ((bytes[i + 4] == 's') || (bytes[i + 4] == 'S')) && ((bytes[i + 5] == 'e') || (bytes[i + 5] == 'E')) &&
                                ((bytes[i + 6] == 't') || (bytes[i + 6] == 'T')) && (bytes[i + 7] == '=');

                var isEncoding = ((bytes[i + 0] == 'e') || (bytes[i + 0] == 'E')) && ((bytes[i + 1] == 'n') || (bytes[i + 1] == 'N')) &&
                                 ((bytes[i + 2] == 'c') || (bytes[i + 2] == 'C')) && ((bytes[i + 3] == 'o') || (bytes[i + 3] == 'O')) &&
                                 ((bytes[i + 4] == 'd') || (bytes[i + 4] == 'D')) && ((bytes[i + 5] == 'i') || (bytes[i + 5] == 'I')) &&
                                 ((bytes[i + 6] == 'n') || (bytes[i + 6] == 'N')) && ((bytes[i + 7] == 'g') || (bytes[i + 7] == 'G')) && (bytes[i + 8] == '=');

                if (!isCharset && !isEncoding)
                {
                    continue;
                }

                i += isCharset ? 8 : 9;

                // A double quote (34) or single quote (39) right after the = is skipped. The name
                // then runs over letters, digits, '_' and '-', so for encoding="utf-8" the bytes
                // utf-8 are taken.
                switch (bytes[i])
                {
                    case 34:
                    case 39:
                        ++i;
                        break;
                }

                var start = i;

                while (i < taster && (((bytes[i] == '_') || (bytes[i] == '-')) || ((bytes[i] >= '0') && (bytes[i] <= '9')) ||
                                      ((bytes[i] >= 'a') && (bytes[i] <= 'z')) || ((bytes[i] >= 'A') && (bytes[i] <= 'Z'))))
                {
                    ++i;
                }

                var charset = new byte[i - start];
                System.Array.Copy(bytes, start, charset, 0, i - start);

                // If the name is not an encoding the runtime knows, GetEncoding throws and the
                // search stops. The method then falls back to Encoding.Default for the whole
                // buffer.
                try
                {
                    var enc = Encoding.ASCII.GetString(charset);
                    text = Encoding.GetEncoding(enc).GetString(bytes);
                    return Encoding.GetEncoding(enc);
                }
                catch
                {
                    break;
                }
            }

            text = Encoding.Default.GetString(bytes);
            return Encoding.Default;
        }

        /// <summary>
        /// Resolves the folder for the new database files in order of preference: an explicit
        /// location as given; otherwise the chosen drive plus Datenbanken\ and the database name;
        /// otherwise the server's databases path plus the database name. Only the last result ends
        /// in a backslash here, and CreateDatabase passes every result through AddSlash.
        /// </summary>
        private static string GetDatabasePath(IndependentSqlRestoreSettings settings)
        {
            if (string.IsNullOrWhiteSpace(settings.PathToDifferentDatabaseLocation) == false)
            {
                return settings.PathToDifferentDatabaseLocation!;
            }

            if (string.IsNullOrWhiteSpace(settings.PathToDifferentDatabaseDrive) == false)
            {
                return settings.PathToDifferentDatabaseDrive.AddSlash() + "Datenbanken\\" + settings.DatabaseName;
            }

            return settings.SqlConnection.GetServerDatabasesPath().AddSlash() + settings.DatabaseName + "\\";
        }
    }
}
