/*
 * Drives the template manager view model against a repository stored as a JSON file in a temp
 * folder. It checks both the view model's own state and what a fresh repository reads back from
 * the same file. In the second test, two view models share one repository instance. A save through
 * one then shows in the other until that one's Cleanup runs. The close request is observed by
 * registering a handler on the static Messenger.Default.
 */
using ZENSANIA.DatabaseManager.Helper;
using ZENSANIA.DatabaseManager.Mvvm;
using ZENSANIA.DatabaseManager.ViewModel.Dialog;

namespace Backend.Tests.Part002;

/// <summary>
/// The script template manager (ribbon "Script templates"): templates written, edited and deleted
/// through its view model land in script_templates.json.
/// </summary>
public class ScriptTemplateManagerTests : IDisposable
{
    private readonly string _folder = Directory.CreateTempSubdirectory("dbm-templates").FullName;

    public void Dispose() => Directory.Delete(_folder, true);

    [Fact]
    public void Templates_are_added_edited_and_deleted_in_the_file()
    {
        // The "sub" folder does not exist yet, so the first save has to create the directory
        // before writing the file.
        string file = Path.Combine(_folder, "sub", "script_templates.json");
        var repository = new ScriptTemplateRepository(file);
        var viewModel = new ScriptTemplateManagerViewModel(repository);
        // Save is disabled while no template name has been entered.
        Assert.False(viewModel.SaveTemplate.CanExecute(null));

        // The name is given with surrounding spaces; the list later shows "Top rows", so the name
        // is trimmed on save.
        viewModel.TemplateName = " Top rows ";
        viewModel.QueryText = "SELECT TOP 10 * FROM [T]";
        viewModel.SaveTemplate.Execute(null);
        // NewTemplate runs between the two saves, so the second save adds a new template instead
        // of overwriting the first; the distinct Ids at the end confirm this.
        viewModel.NewTemplate.Execute(null);
        viewModel.TemplateName = "Count";
        viewModel.QueryText = "SELECT COUNT(*) FROM [T]";
        viewModel.SaveTemplate.Execute(null);

        Assert.Null(viewModel.ErrorMessage);
        // The templates are sorted by name, so "Count" comes first although it was saved second,
        // and the template saved last stays selected.
        Assert.Equal(["Count", "Top rows"], viewModel.Templates.Select(t => t.Name));
        Assert.Equal("Count", viewModel.SelectedTemplate.Name);
        Assert.NotEqual(viewModel.Templates[0].Id, viewModel.Templates[1].Id);

        // A second window (the query viewer) reads the same file.
        var reread = new ScriptTemplateRepository(file);
        // A new repository holds nothing until EnsureLoaded reads the file. Templates[0] is
        // "Count" because of the name order.
        reread.EnsureLoaded();
        Assert.Equal("SELECT COUNT(*) FROM [T]", reread.Templates[0].Query);

        // Selecting a template copies its query into QueryText, and saving while it is selected
        // updates that template in place.
        viewModel.SelectedTemplate = viewModel.Templates.Single(t => t.Name == "Top rows");
        Assert.Equal("SELECT TOP 10 * FROM [T]", viewModel.QueryText);
        viewModel.QueryText = "SELECT TOP 5 * FROM [T]";
        viewModel.SaveTemplate.Execute(null);
        viewModel.SelectedTemplate = viewModel.Templates.Single(t => t.Name == "Count");
        // Deleting the selected "Count" clears the selection, and DeleteTemplate stays disabled
        // until something is selected again.
        viewModel.DeleteTemplate.Execute(null);

        reread = new ScriptTemplateRepository(file);
        reread.EnsureLoaded();
        Assert.Equal(["Top rows"], reread.Templates.Select(t => t.Name));
        Assert.Equal("SELECT TOP 5 * FROM [T]", reread.Templates[0].Query);
        Assert.Null(viewModel.SelectedTemplate);
        Assert.False(viewModel.DeleteTemplate.CanExecute(null));

        // Close asks the dialog window to close.
        var notifications = new List<string>();
        // A plain object serves as the recipient token, so Unregister removes only this test's
        // handler from the shared messenger.
        var window = new object();
        Messenger.Default.Register<NotificationMessage>(window, message => notifications.Add(message.Notification));
        viewModel.CloseCommand.Execute(null);
        // The handler is unregistered before the assert, so it does not stay on the static
        // messenger even if the assert fails.
        Messenger.Default.Unregister(window);
        Assert.Equal(["CloseWindow"], notifications);
    }

    [Fact]
    public void A_change_made_in_another_window_shows_without_losing_the_selection()
    {
        string file = Path.Combine(_folder, "script_templates.json");
        var repository = new ScriptTemplateRepository(file);
        var manager = new ScriptTemplateManagerViewModel(repository);
        manager.TemplateName = "B";
        manager.SaveTemplate.Execute(null);
        // The Id is kept to prove that refreshing the list from the other view model does not
        // change the selection.
        Guid selected = manager.SelectedTemplate.Id;

        // The second view model uses the same repository instance, and a save through it is what
        // refreshes the first.
        var other = new ScriptTemplateManagerViewModel(repository);
        other.TemplateName = "A";
        other.SaveTemplate.Execute(null);

        // The first view model's list now holds "A" sorted before "B", while "B" stays selected.
        Assert.Equal(["A", "B"], manager.Templates.Select(t => t.Name));
        Assert.Equal(selected, manager.SelectedTemplate.Id);

        // After Cleanup the first view model no longer follows the repository: "C" saved through
        // the other does not appear, and its count stays at 2.
        manager.Cleanup();
        other.TemplateName = "C";
        other.SaveTemplate.Execute(null);
        Assert.Equal(2, manager.Templates.Count);
    }

    [Fact]
    public void A_broken_template_file_is_reported()
    {
        string file = Path.Combine(_folder, "script_templates.json");
        // The file holds text that cannot be read as JSON.
        File.WriteAllText(file, "{ not json");

        var viewModel = new ScriptTemplateManagerViewModel(new ScriptTemplateRepository(file));

        // A load failure appears in ErrorMessage as soon as the view model is constructed, and the
        // list is left empty instead of the constructor throwing.
        Assert.NotNull(viewModel.ErrorMessage);
        Assert.Empty(viewModel.Templates);
    }
}
