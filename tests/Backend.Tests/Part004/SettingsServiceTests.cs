/*
 * Tests SettingsService on a folder that holds Settings.json or a legacy XML Settings.config.
 * Migration from the XML file happens while the service is being constructed, since the flags are
 * checked right after construction. Each service is disposed before the next one opens the same
 * folder. The shared Sample gives a Guid reference, an enum value and a password, so each of these
 * has to survive the round trip.
 */
using System.Xml.Serialization;
using ZENSANIA.DatabaseManager.Contracts.Model;
using ZENSANIA.DatabaseManager.SqlWorker.AppSettings;

namespace Backend.Tests.Part004
{
    /// <summary>
    /// Saving, loading and migrating the DatabaseManager settings file.
    /// </summary>
    public class SettingsServiceTests : IDisposable
    {
        private readonly string _folder = Directory.CreateTempSubdirectory("dbm-settings").FullName;

        public void Dispose() => Directory.Delete(_folder, true);

        /// <summary>
        /// The password set here must be encrypted on disk and come back in plain text after
        /// loading.
        /// </summary>
        private static Settings Sample()
        {
            var configuration = new Configuration { Name = "Prod", ServerAdress = "db01" };
            configuration.SQLServerConnections.Add(new SQLServerConnection { Name = "db01", ServerAdress = "db01\\SQL", SqlUsername = "sa", SqlPassword = "secret" });
            return new Settings
            {
                AppVersion = 7,
                Servers = [configuration],
                SelectedConnectionAtStartup = configuration.Id,
                BackupExcludeSettingses = [new BackupTableExcludeSettings { ExcludeString = "LOG_", StringType = ExcludeStringType.StartsWith }]
            };
        }

        [Fact]
        public void Saved_settings_load_again_with_the_password_only_encrypted_on_disk()
        {
            // The first service is disposed before the file is read or a second service opens the
            // folder.
            using (var service = new SettingsService(_folder))
            {
                Assert.True(service.Replace(Sample()).Successful);
            }

            var json = File.ReadAllText(Path.Combine(_folder, "Settings.json"));
            // The plain password must not appear anywhere in the written JSON.
            Assert.DoesNotContain("secret", json);

            using var reloaded = new SettingsService(_folder);
            var settings = reloaded.Load().Value;
            Assert.Equal(7, settings.AppVersion);
            var connection = Assert.Single(Assert.Single(settings.Servers).SQLServerConnections);
            // After loading, the password is back in its plain form.
            Assert.Equal("secret", connection.SqlPassword);
            Assert.Equal(settings.Servers[0].Id, settings.SelectedConnectionAtStartup);
            Assert.Equal(ExcludeStringType.StartsWith, Assert.Single(settings.BackupExcludeSettingses).StringType);
            // No Settings.config exists in this folder, so no migration is reported.
            Assert.False(reloaded.LegacyMigrationPerformed);
        }

        [Fact]
        public void A_legacy_xml_settings_file_is_migrated_once_to_json()
        {
            // The legacy file is written by XmlSerializer for the same Settings type, as the older
            // XML format was.
            using (var stream = File.Create(Path.Combine(_folder, "Settings.config")))
            {
                new XmlSerializer(typeof(Settings)).Serialize(stream, Sample());
            }

            using (var service = new SettingsService(_folder))
            {
                // The flag is already set right after construction, before any Load call.
                Assert.True(service.LegacyMigrationPerformed);
                Assert.Equal("db01", service.Load().Value.Servers[0].ServerAdress);
            }

            // After migration Settings.json exists, so a second service reads it and does not
            // migrate again.
            Assert.True(File.Exists(Path.Combine(_folder, "Settings.json")));
            using var second = new SettingsService(_folder);
            Assert.False(second.LegacyMigrationPerformed);
        }

        [Fact]
        public void A_corrupt_legacy_file_is_reported_and_defaults_are_used()
        {
            // The XML is cut off after the opening elements and cannot be deserialized.
            File.WriteAllText(Path.Combine(_folder, "Settings.config"), "<Settings><Servers>");

            using var service = new SettingsService(_folder);

            // The migration error is kept on the service instead of being thrown, and Load returns
            // default settings with no servers.
            Assert.NotNull(service.LegacyMigrationError);
            Assert.Empty(service.Load().Value.Servers);
        }
    }
}
