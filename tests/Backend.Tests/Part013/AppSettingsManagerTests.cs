/*
 * Tests AppSettingsManager in each of its three formats: it saves twice, reopens the folder, keeps
 * one backup of the earlier save and restores it into Current. It also checks that restoring a
 * backup file that does not exist fails and leaves the loaded settings as they were. Auto save is
 * turned off throughout so only explicit Save calls write, and each test's folder is deleted in
 * Dispose.
 */
using ZENSANIA.SerializeHelper.AppSettingsManager;

namespace Backend.Tests.Part013
{
    public class AppSettingsManagerTests : IDisposable
    {
        public class AppConfig
        {
            /// <summary>
            /// The "initial" default shows whether a load or restore replaced the values.
            /// </summary>
            public string Name { get; set; } = "initial";
            public int Level { get; set; }
        }

        private readonly string _folder = Directory.CreateTempSubdirectory("appsettings").FullName;

        public void Dispose() => Directory.Delete(_folder, true);

        [Theory]
        [InlineData(SettingsSerializationFormat.Json)]
        [InlineData(SettingsSerializationFormat.Xml)]
        [InlineData(SettingsSerializationFormat.BinaryMessagePack)]
        public void Saves_loads_keeps_backups_and_restores_one(SettingsSerializationFormat format)
        {
            using (var manager = new AppSettingsManager<AppConfig>(_folder, format, "app",
                       o => { o.AutoSaveEnabled = false; o.BackupsEnabled = true; }))
            {
                // Load succeeds on an empty folder and leaves the defaults in place.
                Assert.True(manager.Load().Successful);
                manager.Current.Name = "first";
                Assert.True(manager.Save().Successful);
                manager.Current.Name = "second";
                // Only one backup is expected, holding "first", so the earlier save over no file
                // made none.
                Assert.True(manager.Save().Successful);
            }

            // A new manager on the same folder reads from disk, proving the second save persisted.
            using var reopened = new AppSettingsManager<AppConfig>(_folder, format, "app",
                o => { o.AutoSaveEnabled = false; o.BackupsEnabled = true; });
            Assert.Equal("second", reopened.Load().Value.Name);

            var backup = Assert.Single(reopened.GetBackupFiles().Value);
            var restored = reopened.RestoreBackup(backup);

            // RestoreBackup both returns the restored settings and makes them Current.
            Assert.Equal("first", restored.Value.Name);
            Assert.Equal("first", reopened.Current.Name);
        }

        [Fact]
        public void Restoring_a_missing_backup_fails_and_keeps_the_settings()
        {
            using var manager = new AppSettingsManager<AppConfig>(_folder, configure: o => o.AutoSaveEnabled = false);
            manager.Load();

            // The backup points at a file that was never written.
            var result = manager.RestoreBackup(new ZENSANIA.SerializeHelper.Model.SettingsBackupFile(Path.Combine(_folder, "gone.json")));

            Assert.False(result.Successful);
            // Current still holds the default from the load on the empty folder.
            Assert.Equal("initial", manager.Current.Name);
        }
    }
}
