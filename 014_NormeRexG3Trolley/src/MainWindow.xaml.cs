/*
 * Builds the main window's whole service graph by hand and sets it as the data context through
 * MainViewModel. When the window loads, it starts loading the customer script catalog and testing
 * the saved database connections at the same time. A single DatabaseConnectionService, GitCli and
 * CustomerScriptRepositoryGitGuard are each created once. They are passed to every consumer that
 * takes them, so the view model, the export path and the import path share those instances.
 */
using System.Windows;
using System.Windows.Controls;
using ImportPreviewDialogService = NormeRex.G3.Trolley.Services.Import.ImportPreviewDialogService;
using ImportService = NormeRex.G3.Trolley.Services.Import.ImportService;
using CheckoutFileReader = NormeRex.G3.Trolley.Services.Import.CheckoutFileReader;
using ImportPreviewBuilder = NormeRex.G3.Trolley.Services.Import.ImportPreviewBuilder;
using NormeRexChangedScriptImporter = NormeRex.G3.Trolley.Services.Import.NormeRexChangedScriptImporter;
using NormeRexImportExternalDebugPreCheck = NormeRex.G3.Trolley.Services.Import.NormeRexImportExternalDebugPreCheck;
using ExportService = NormeRex.G3.Trolley.Services.Export.ExportService;
using G2ScriptReader = NormeRex.G3.Trolley.Services.Export.G2ScriptReader;
using G2ScriptExporter = NormeRex.G3.Trolley.Services.Export.G2ScriptExporter;
using G2ExcelTemplateReader = NormeRex.G3.Trolley.Services.Export.G2ExcelTemplateReader;
using G2ExcelTemplateExporter = NormeRex.G3.Trolley.Services.Export.G2ExcelTemplateExporter;
using ExportChangeDialogService = NormeRex.G3.Trolley.Services.Export.ExportChangeDialogService;
using G3TableSchemaExporter = NormeRex.G3.Trolley.Services.Export.G3TableSchemaExporter;
using G3ScriptExporter = NormeRex.G3.Trolley.Services.Export.G3ScriptExporter;
using NormeRexExternalDebugStartParameterWriter = NormeRex.G3.Trolley.Services.Export.NormeRexExternalDebugStartParameterWriter;
using NormeRexScriptCheckoutGenerator = NormeRex.G3.Trolley.Services.Export.NormeRexScriptCheckoutGenerator;
using ClipboardService = NormeRex.G3.Trolley.Services.UI.ClipboardService;
using FilePicker = NormeRex.G3.Trolley.Services.UI.FilePicker;
using FolderPicker = NormeRex.G3.Trolley.Services.UI.FolderPicker;
using DatabaseConnectionService = NormeRex.G3.Trolley.Services.Database.DatabaseConnectionService;
using GitCli = NormeRex.G3.Trolley.Services.Git.GitCli;
using NormeRexSourceCheckout = NormeRex.G3.Trolley.Services.Git.NormeRexSourceCheckout;
using CustomerScriptRepositoryBranchPromptService = NormeRex.G3.Trolley.Services.UI.CustomerScriptRepositoryBranchPromptService;
using CustomerScriptRepositoryCatalogService = NormeRex.G3.Trolley.Services.Workbench.CustomerScriptRepositoryCatalogService;
using CustomerScriptRepositoryCheckout = NormeRex.G3.Trolley.Services.Git.CustomerScriptRepositoryCheckout;
using CustomerScriptRepositoryDiff = NormeRex.G3.Trolley.Services.Git.CustomerScriptRepositoryDiff;
using CustomerScriptRepositoryExportPreflight = NormeRex.G3.Trolley.Services.Git.CustomerScriptRepositoryExportPreflight;
using CustomerScriptRepositoryGitGuard = NormeRex.G3.Trolley.Services.Git.CustomerScriptRepositoryGitGuard;
using WorkbenchRepositoryValidator = NormeRex.G3.Trolley.Services.Workbench.WorkbenchRepositoryValidator;
using WorkbenchRepositorySync = NormeRex.G3.Trolley.Services.Git.WorkbenchRepositorySync;
using WorkbenchWorkspaceService = NormeRex.G3.Trolley.Services.Workbench.WorkbenchWorkspaceService;
using VsCodeLauncher = NormeRex.G3.Trolley.Services.UI.VsCodeLauncher;
using StaticAppSettings = NormeRex.G3.Trolley.Settings.StaticAppSettings;
using ApplicationVersion = NormeRex.G3.Trolley.UI.ApplicationVersion;
using MainViewModel = NormeRex.G3.Trolley.ViewModels.MainViewModel;

namespace NormeRex.G3.Trolley;

public partial class MainWindow : Window
{
    public MainWindow()
    {
        InitializeComponent();
        // The window title comes from ApplicationVersion, not from the XAML.
        Title = ApplicationVersion.WindowTitle;
        // The handler is subscribed here, but it only runs once the constructor has finished and
        // the window has loaded, so the DataContext assigned below is already in place.
        Loaded += OnLoadedAsync;
        // This one connection service instance goes to the view model, to ExportService and to
        // ImportService.
        var databaseConnectionService = new DatabaseConnectionService();
        // A single GitCli instance backs every git-using service built below, including the guard,
        // checkout, sync, diff and catalog services.
        GitCli gitCli = new();
        // The guard wraps the shared GitCli and is itself shared by the repository checkout, the
        // export preflight and ImportService.
        var customerScriptRepositoryGitGuard = new CustomerScriptRepositoryGitGuard(gitCli);
        // Arguments are positional and must match MainViewModel's constructor order.
        // WorkbenchRepositoryValidator is instantiated twice, once inside ExportService and once
        // for the view model, so those two hold separate instances.
        DataContext = new MainViewModel(
            new CustomerScriptRepositoryCatalogService(gitCli),
            new FolderPicker(),
            new FilePicker(),
            new ClipboardService(),
            databaseConnectionService,
            new ExportService(
                new WorkbenchRepositoryValidator(),
                databaseConnectionService,
                new NormeRexSourceCheckout(gitCli),
                new WorkbenchWorkspaceService(),
                new G2ScriptReader(),
                new G2ScriptExporter(),
                new G2ExcelTemplateReader(),
                new G2ExcelTemplateExporter(),
                new NormeRexScriptCheckoutGenerator(),
                new G3ScriptExporter(),
                new NormeRexExternalDebugStartParameterWriter(),
                new CustomerScriptRepositoryCheckout(
                    gitCli,
                    customerScriptRepositoryGitGuard,
                    new CustomerScriptRepositoryBranchPromptService(gitCli)),
                new CustomerScriptRepositoryExportPreflight(customerScriptRepositoryGitGuard),
                new WorkbenchRepositorySync(gitCli),
                new CustomerScriptRepositoryDiff(gitCli),
                new ExportChangeDialogService(),
                new G3TableSchemaExporter()),
            new ImportService(
                databaseConnectionService,
                new CheckoutFileReader(),
                new NormeRexChangedScriptImporter(),
                customerScriptRepositoryGitGuard,
                new ImportPreviewBuilder(new NormeRexImportExternalDebugPreCheck()),
                new ImportPreviewDialogService()),
            new WorkbenchRepositoryValidator(),
            new VsCodeLauncher(),
            StaticAppSettings.SettingsService);
    }

    /// <summary>
    /// The method is async void because it is an event handler. The window does not wait on it, so
    /// the window can appear before the catalog and connection results arrive.
    /// </summary>
    private async void OnLoadedAsync(object sender, RoutedEventArgs e)
    {
        // The type check skips all loading when DataContext is not a MainViewModel. Both tasks are
        // started before the await, so they run concurrently. WhenAll completes once both have
        // finished and rethrows if either fails.
        if (DataContext is MainViewModel viewModel)
            await Task.WhenAll(
                viewModel.LoadCustomerScriptCatalogAsync(),
                viewModel.TestSavedDatabaseConnectionsAsync());
    }
}
