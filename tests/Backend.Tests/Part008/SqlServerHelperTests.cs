/*
 * Tests the SQL Server helper extensions that map a server Version to an SMO SqlServerVersion, a
 * display name and a compatibility level, and CompatibilityLevelCatalog's lists of levels and
 * display texts. It also checks that InbakArchiveValidator tells a good .inbak zip from truncated,
 * empty, missing and locked ones, each with its own message, and that WriteStringToStream keeps
 * non-ASCII text. Each test instance gets a temp folder that Dispose deletes.
 */
using System.IO.Compression;
using Microsoft.SqlServer.Management.Smo;
using ZENSANIA.SqlServerAndDatabaseHelper.Helper;
using ZENSANIA.SqlServerAndDatabaseHelper.IndependentDatabaseBackupHelper.Helpers;
using ZENSANIA.SqlServerAndDatabaseHelper.Model;

namespace Backend.Tests.Part008
{
    /// <summary>
    /// SQL Server versions and compatibility levels, and the .inbak validator.
    /// </summary>
    public class SqlServerHelperTests : IDisposable
    {
        private readonly string _folder = Directory.CreateTempSubdirectory("sqlhelper").FullName;

        public void Dispose() => Directory.Delete(_folder, true);

        [Fact]
        public void Versions_map_to_names_and_compatibility_levels_and_the_catalog_offers_the_supported_ones()
        {
            // Major version 16 names SQL Server 2022; the build and revision parts do not change
            // the mapping.
            Assert.Equal("SQL Server 2022", new Version(16, 0, 4095, 4).ToSqlServerVersion().ToVersionName());
            Assert.Equal(SqlServerVersion.Version105, new Version(10, 50, 1600).ToSqlServerVersion());
            // Both level cases fit major times ten plus minor over ten: 10*10+50/10 = 105 and
            // 17*10+0 = 170.
            Assert.Equal(105, new Version(10, 50, 1600).ToCompatibilityLevel());
            Assert.Equal(170, new Version(17, 0).ToCompatibilityLevel());
            // Version 7 has no mapping and gives null, and ToVersionName on that null still
            // returns "Unknown Version".
            Assert.Null(new Version(7, 0).ToSqlServerVersion());
            Assert.Equal("Unknown Version", new Version(7, 0).ToSqlServerVersion().ToVersionName());

            // With a server maximum of 150 the list runs from 100 to 150; with 110 it runs from
            // 90, so which levels are offered depends on the maximum passed.
            Assert.Equal([100, 105, 110, 120, 130, 140, 150], CompatibilityLevelCatalog.GetSupportedLevels(150));
            Assert.Equal([90, 100, 105, 110], CompatibilityLevelCatalog.GetSupportedLevels(110));
            // Null returns the full KnownLevels list.
            Assert.Equal(CompatibilityLevelCatalog.KnownLevels, CompatibilityLevelCatalog.GetSupportedLevels(null));
            Assert.Equal("2008 R2", CompatibilityLevelCatalog.GetDisplayText(105));
            // A level with no known name is shown as its number.
            Assert.Equal("175", CompatibilityLevelCatalog.GetDisplayText(175));
        }

        [Fact]
        public void Inbak_validator_accepts_a_complete_archive_and_rejects_broken_ones()
        {
            var good = Path.Combine(_folder, "good.inbak");
            using (var zip = ZipFile.Open(good, ZipArchiveMode.Create))
            {
                using var writer = new StreamWriter(zip.CreateEntry("Content.xml").Open());
                writer.Write("<IndependentSqlBackupContent />");
            }

            var truncated = Path.Combine(_folder, "truncated.inbak");
            var bytes = File.ReadAllBytes(good);
            // Dropping the last 10 bytes cuts into the zip's end-of-central-directory record,
            // which is where readers look first.
            File.WriteAllBytes(truncated, bytes[..^10]);
            var empty = Path.Combine(_folder, "empty.inbak");
            // A zip with zero entries is well-formed but gets its own message.
            ZipFile.Open(empty, ZipArchiveMode.Create).Dispose();

            Assert.True(InbakArchiveValidator.Validate(good).Successful);
            Assert.StartsWith("Backup file is incomplete or corrupt", InbakArchiveValidator.Validate(truncated).ShortMessage);
            Assert.Equal("Backup archive contains no entries.", InbakArchiveValidator.Validate(empty).ShortMessage);
            Assert.False(InbakArchiveValidator.Validate(Path.Combine(_folder, "missing.inbak")).Successful);

            // An exclusive handle with FileShare.None makes the validator's open fail, and that is
            // reported as "Cannot read", not as a corrupt file.
            using (new FileStream(good, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
            {
                Assert.StartsWith("Cannot read backup file", InbakArchiveValidator.Validate(good).ShortMessage);
            }
        }

        [Fact]
        public void Text_written_into_an_archive_keeps_its_non_ascii_characters()
        {
            var stream = new MemoryStream();
            // leaveOpen is true so that the MemoryStream stays usable after the archive writes its
            // central directory when it is disposed.
            using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
            {
                // The umlauts and ß check the encoding round trip, since the StreamReader below
                // decodes UTF-8 by default.
                zip.WriteStringToStream("UnsupportedServers\\Version160.txt", "Tabelle Kundenübersicht: Größe");
            }

            using var read = new ZipArchive(new MemoryStream(stream.ToArray()), ZipArchiveMode.Read);
            using var reader = new StreamReader(read.Entries.Single().Open());
            Assert.Equal("Tabelle Kundenübersicht: Größe", reader.ReadToEnd());
        }
    }
}
