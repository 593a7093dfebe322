/*
 * Drives the main view model through workbench switches and a restart. It checks that the
 * connection string and export flag are kept per workbench, and that the workbench history
 * survives a settings save and reload. The view model is built with stub services that return
 * nothing or throw, so the workbench validator, the settings service and a database stub do the
 * real work. Each switch sets WorkbenchRepositoryPath and then executes the remember command, and
 * the asserts check the per-workbench values after that step.
 */
#nullable enable
using NormeRex.G3.Trolley.Services.Export;
using NormeRex.G3.Trolley.Services.Import;
using NormeRex.G3.Trolley.Services.UI;
using NormeRex.G3.Trolley.Services.Workbench;
using NormeRex.G3.Trolley.Settings;
using NormeRex.G3.Trolley.ViewModels;

namespace Backend.Tests.Part014;

/// <summary>
/// The main view model's workbench history and per-workbench settings, saved through the settings
/// service into a temp folder.
/// </summary>
public class WorkbenchSettingsTests
{
    [Fact]
    public void SwitchingWorkbench_KeepsSettingsPerWorkbenchAndHistoryAcrossRestart()
    {
        using var repos = new GitTestRepos();
        string first = CreateWorkbench(repos, "first");
        string second = CreateWorkbench(repos, "second");
        // The settings folder sits under the same temp root as the workbenches, and the reload
        // further down reads what this test saved there.
        string settingsFolder = repos.PathOf("settings");

        var settings = Load(settingsFolder);
        var viewModel = CreateViewModel(settings);
        viewModel.WorkbenchRepositoryPath = first;
        viewModel.RememberWorkbenchRepositoryCommand.Execute(null);
        viewModel.G3DatabaseConnectionString = "Server=first;Database=G3";
        viewModel.IsExportG2DataEnabled = true;

        // A trailing separator is added here, but the history assert after the restart expects the
        // second path without it, so remembered paths are normalised.
        viewModel.WorkbenchRepositoryPath = second + Path.DirectorySeparatorChar;
        viewModel.RememberWorkbenchRepositoryCommand.Execute(null);
        // A workbench seen for the first time starts with an empty connection string and export
        // off, not with the previous workbench's values.
        Assert.Equal(string.Empty, viewModel.G3DatabaseConnectionString);
        Assert.False(viewModel.IsExportG2DataEnabled);
        viewModel.G3DatabaseConnectionString = "Server=second;Database=G3";

        viewModel.WorkbenchRepositoryPath = first;
        viewModel.RememberWorkbenchRepositoryCommand.Execute(null);
        // Returning to the first workbench restores its own values, which shows they were stored
        // when the view model switched away from it.
        Assert.Equal("Server=first;Database=G3", viewModel.G3DatabaseConnectionString);
        Assert.True(viewModel.IsExportG2DataEnabled);
        // Saving must succeed, and the service is disposed before a second service loads the same
        // folder, so the reload works from the saved settings.
        Assert.True(settings.Save().Successful);
        settings.Dispose();

        var reloaded = Load(settingsFolder);
        // The location key is the workbench path in upper-case invariant form.
        Assert.True(reloaded.Current.WorkbenchLocations.ContainsKey(first.ToUpperInvariant()));
        var restarted = CreateViewModel(reloaded);
        // After the restart, the workbench remembered last is current. History lists each path
        // once in the order it was first remembered; remembering the first workbench again neither
        // duplicated it nor moved it.
        Assert.Equal(first, restarted.WorkbenchRepositoryPath);
        Assert.Equal([first, second], restarted.WorkbenchRepositoryHistory);
        Assert.Equal("Server=first;Database=G3", restarted.G3DatabaseConnectionString);
    }

    [Fact]
    public void RememberWorkbench_LeavesFolderWithoutGitOutOfHistory()
    {
        using var repos = new GitTestRepos();
        string plain = repos.PathOf("plain");
        // The folder exists but holds no git repository, unlike the workbenches made by
        // CreateWorkbench.
        Directory.CreateDirectory(plain);
        var viewModel = CreateViewModel(Load(repos.PathOf("settings")));

        viewModel.WorkbenchRepositoryPath = plain;
        viewModel.RememberWorkbenchRepositoryCommand.Execute(null);

        // A folder that fails validation is kept out of history, and the path field shows an error
        // status.
        Assert.Empty(viewModel.WorkbenchRepositoryHistory);
        Assert.Equal(FieldStatusKind.Error, viewModel.WorkbenchRepositoryStatus.Kind);
    }

    private static string CreateWorkbench(GitTestRepos repos, string name)
    {
        string path = repos.PathOf(name);
        Directory.CreateDirectory(path);
        // git init is what separates these folders from the plain folder that the validator
        // rejects in the second test.
        GitTestRepos.Git(path, "init", "-q");
        return path;
    }

    private static SettingsService Load(string folder)
    {
        var service = new SettingsService(folder);
        // Load must succeed even though the settings folder was not created beforehand.
        Assert.True(service.Load().Successful);
        return service;
    }

    /// <summary>
    /// Arguments follow the MainViewModel constructor's order. NoPicker fills every user-interface
    /// service slot.
    /// </summary>
    private static MainViewModel CreateViewModel(ISettingsService settings) => new(
        new NoCatalog(),
        new NoPicker(),
        new NoPicker(),
        new NoPicker(),
        new ExportServiceTests.G3Database(),
        new NoExport(),
        new NoImport(),
        new WorkbenchRepositoryValidator(),
        new NoPicker(),
        settings,
        new NoPicker(),
        new NoPicker());

    /// <summary>
    /// Returns an empty catalog with a fixed message, so catalog loading finishes at once without
    /// any lookup.
    /// </summary>
    private sealed class NoCatalog : ICustomerScriptRepositoryCatalogService
    {
        public Task<CustomerScriptRepositoryCatalogResult> LoadCatalogAsync(CancellationToken cancellationToken = default) =>
            Task.FromResult(new CustomerScriptRepositoryCatalogResult([], "offline"));
    }

    /// <summary>
    /// Throws if called, so a test that starts an export by mistake fails.
    /// </summary>
    private sealed class NoExport : IExportService
    {
        public Task<ExportResult> RunWorkspacePreparationAsync(ExportRequest request, IProgress<string>? progress = null, CancellationToken cancellationToken = default) =>
            throw new NotSupportedException();
    }

    private sealed class NoImport : IImportService
    {
        public Task<ImportResult> RunImportAsync(ImportRequest request, IProgress<string>? progress = null, CancellationToken cancellationToken = default) =>
            throw new NotSupportedException();
    }

    /// <summary>
    /// The user-interface services of the window, none of which a test opens.
    /// </summary>
    private sealed class NoPicker : IFolderPicker, IFilePicker, IClipboardService, IVsCodeLauncher, ISettingsDialog, IHelpBrowser
    {
        public string? PickFolder(string? initialDirectory, string title) => null;

        public string? PickFile(string? currentPath, string title, string filter) => null;

        public bool TryGetText(out string text)
        {
            text = string.Empty;
            return false;
        }

        public void SetText(string text)
        {
        }

        public bool TryFindExecutable(out string executablePath)
        {
            executablePath = string.Empty;
            return false;
        }

        public void OpenFolder(string folderPath, string executablePath)
        {
        }

        /// <summary>
        /// Hands back the given theme and timeout unchanged, with the first flag false.
        /// </summary>
        public SettingsDialogResult Show(ThemePreference themePreference, int debuggerAttachTimeoutSeconds) => new(false, themePreference, debuggerAttachTimeoutSeconds);

        public void Show(ThemePreference themePreference)
        {
        }
    }
}
