using ZENSANIA.DatabaseManager.Contracts.Model;
using ZENSANIA.SerializeHelper;

namespace Backend.Tests.Part002;

/// <summary>
/// Ribbon "Export configuration" / "Import configuration": one configuration as XML, with the calls the
/// commands make once the file dialog has given the path.
/// </summary>
public class ConfigurationExportTests : IDisposable
{
    /// <summary>
    /// Each test instance gets its own temp folder, and Dispose deletes it with everything in it.
    /// </summary>
    private readonly string _folder = Directory.CreateTempSubdirectory("dbm-config").FullName;

    public void Dispose() => Directory.Delete(_folder, true);

    [Fact]
    public void An_exported_configuration_imports_with_its_servers_paths_and_encrypted_passwords()
    {
        var configuration = new Configuration
        {
            Name = "Customer A",
            ServerAdress = "localhost",
            IsLocalHost = true,
            WindowsUsername = @"DOMAIN\backup",
            WindowsPassword = "s3cret!",
            TemPath = new DestinationPath(Path.Combine(_folder, "temp")),
            DefaultEmailAdresses = ["ops@example.invalid"]
        };
        configuration.SQLServerConnections.Add(new SQLServerConnection { Name = "SQL", ServerAdress = "localhost", InstanceName = "SQL2022", SqlUsername = "sa", SqlPassword = "pw" });
        configuration.DestinationPaths.Add(new DestinationPath(Path.Combine(_folder, "backups")) { WindowsPassword = "share-pw" });
        // This is the name the export command builds. It holds today's date, so the test keeps the
        // name and reads the same file back.
        string file = $"Export Configuration {configuration.Name} - {DateTime.Now:yyyyMMdd}.xml";

        var saved = new Serializer().SaveObjectToXml(configuration, _folder, file);
        Assert.True(saved.Successful, saved.Error);
        string xml = File.ReadAllText(Path.Combine(_folder, file));
        // Neither password may appear in clear text in the XML. The import below shows they are
        // decrypted again.
        Assert.DoesNotContain("s3cret!", xml);
        Assert.DoesNotContain("share-pw", xml);

        var imported = new Deserializer().OpenFromXml<Configuration>(_folder, out var result, null, file);
        Assert.True(result.Successful, result.Error);
        // Import keeps the ids of the configuration and its destination paths rather than giving
        // new ones.
        Assert.Equal(configuration.Id, imported.Id);
        Assert.Equal("s3cret!", imported.WindowsPassword);
        Assert.Equal("SQL2022", imported.SQLServerConnections.Single().InstanceName);
        Assert.Equal("pw", imported.SQLServerConnections.Single().SqlPassword);
        Assert.Equal("share-pw", imported.DestinationPaths.Single().WindowsPassword);
        Assert.Equal(configuration.DestinationPaths[0].Id, imported.DestinationPaths[0].Id);
        Assert.Equal(["ops@example.invalid"], imported.DefaultEmailAdresses);
    }
}
