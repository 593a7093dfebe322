/*
 * Builds the workbench paths from the root folder and fixed folder names, so callers share one
 * layout.
 */
namespace NormeRex.G3.Trolley.Services.Workbench;

/// <summary>
/// Paths and folder names for the ScriptExternalDebug workbench layout.
/// </summary>
public static class WorkbenchLayout
{
    public const string ExternalFolderName = "External";
    public const string NormeRexSourceFolderName = "lb-g3";
    public const string NormeRexG2SourceFolderName = "lb-g2";
    public const string CustomerScriptsFolderName = "CustomerScripts";
    public const string CustomerScriptsG2FolderName = "CustomerScripts-g2";
    /// <summary>
    /// The repository checkout sits beside the work areas, not inside them.
    /// </summary>
    public const string CustomerScriptsRepositoryFolderName = "CustomerScriptsRepository";
    public const string CustomerScriptsG2ScrFolderName = "src";
    public const string CustomerScriptsTemplatesFolderName = "Templates";
    public const string GitKeepFileName = ".gitkeep";
    public const string G3ScriptProjectRelativePath = "src/ScriptExternalDebug.csproj";

    public static string NormeRexSourcePath(string workbenchRoot)
        => Path.Combine(workbenchRoot, ExternalFolderName, NormeRexSourceFolderName);

    /// <summary>
    /// Submodule paths are relative to the root and use forward slashes, as git expects, while the
    /// Path.Combine versions use the platform separator: External/lb-g3 here versus
    /// root\External\lb-g3 on Windows.
    /// </summary>
    public static string NormeRexSourceSubmodulePath
        => $"{ExternalFolderName}/{NormeRexSourceFolderName}";

    public static string NormeRexG2SourcePath(string workbenchRoot)
        => Path.Combine(workbenchRoot, ExternalFolderName, NormeRexG2SourceFolderName);

    public static string NormeRexG2SourceSubmodulePath
        => $"{ExternalFolderName}/{NormeRexG2SourceFolderName}";

    public static string CustomerScriptsPath(string workbenchRoot)
        => Path.Combine(workbenchRoot, CustomerScriptsFolderName);

    public static string CustomerScriptsG2Path(string workbenchRoot)
        => Path.Combine(workbenchRoot, CustomerScriptsG2FolderName);

    /// <summary>
    /// The G2 source folder sits inside the G2 customer scripts folder, for example
    /// root\CustomerScripts-g2\src.
    /// </summary>
    public static string CustomerScriptsG2ScrPath(string workbenchRoot)
        => Path.Combine(CustomerScriptsG2Path(workbenchRoot), CustomerScriptsG2ScrFolderName);

    /// <summary>
    /// Templates nest under the G3 customer scripts folder: root\CustomerScripts\Templates.
    /// </summary>
    public static string CustomerScriptsTemplatesPath(string workbenchRoot)
        => Path.Combine(CustomerScriptsPath(workbenchRoot), CustomerScriptsTemplatesFolderName);

    public static string CustomerScriptsRepositoryPath(string workbenchRoot)
        => Path.Combine(workbenchRoot, CustomerScriptsRepositoryFolderName);

    /// <summary>
    /// Takes its file name from the writer, so the writer and this path stay in step.
    /// </summary>
    public static string ReadOnlyDatabaseConnectionsPath(string workbenchRoot)
        => Path.Combine(workbenchRoot, ReadOnlyDatabaseConnectionsWriter.FileName);
}
