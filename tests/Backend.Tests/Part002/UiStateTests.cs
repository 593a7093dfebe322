/*
 * Writes layout values through one UiStatePersistenceService and saves them. It then reads them
 * with a second instance on the same file, as a later start of the app would. Values are keyed by
 * area and name, and GetValue returns the given fallback when a key has no value. The corrupt-file
 * test checks that Load starts from the fallbacks instead of throwing.
 */
using ZENSANIA.DatabaseManager.Contracts.Model;
using ZENSANIA.DatabaseManager.Helper;

namespace Backend.Tests.Part002;

/// <summary>
/// The window layout kept in UiState.json between two starts.
/// </summary>
public class UiStateTests : IDisposable
{
    private readonly string _folder = Directory.CreateTempSubdirectory("dbm-uistate").FullName;

    public void Dispose() => Directory.Delete(_folder, true);

    [Fact]
    public void Values_saved_at_exit_are_read_at_the_next_start()
    {
        // The "settings" folder does not exist, so Save has to create it.
        string file = Path.Combine(_folder, "settings", "UiState.json");
        var first = new UiStatePersistenceService(file);
        first.Load();
        first.SetValue(UiStateArea.MainWindow, "WindowWidth", "1280");
        first.SetValue(UiStateArea.Servers, "SelectedSqlConnectionId", "abc");
        // Setting null after "abc" removes the value, so the next start gets the fallback "none"
        // for it.
        first.SetValue(UiStateArea.Servers, "SelectedSqlConnectionId", null);
        first.Save();

        var next = new UiStatePersistenceService(file);
        // Constructing the service does not read the file; values appear only after Load.
        Assert.Null(next.GetValue(UiStateArea.MainWindow, "WindowWidth"));
        next.Load();
        Assert.Equal("1280", next.GetValue(UiStateArea.MainWindow, "WindowWidth"));
        Assert.Equal("none", next.GetValue(UiStateArea.Servers, "SelectedSqlConnectionId", "none"));

        // Restore default layout
        next.Clear();
        Assert.False(File.Exists(file));
        Assert.Null(next.GetValue(UiStateArea.MainWindow, "WindowWidth"));
    }

    [Fact]
    public void A_corrupt_layout_file_starts_with_the_defaults()
    {
        string file = Path.Combine(_folder, "UiState.json");
        // The file holds a JSON array that is never closed, which cannot be parsed.
        File.WriteAllText(file, "[1,2");

        var service = new UiStatePersistenceService(file);
        service.Load();

        Assert.Equal("800", service.GetValue(UiStateArea.MainWindow, "WindowWidth", "800"));
    }
}
