using ZENSANIA.NormeRex.Common.CommonTypes.ScriptBaseClasses;
using NormeRex.G3.Trolley.Services.Database;

namespace NormeRex.G3.Trolley.Services.Import;

/// <summary>
/// Skips the host and the database; it returns the diff items unchanged as a successful preview.
/// </summary>
public sealed class MockImportExternalDebugPreCheck : IImportExternalDebugPreCheck
{
    public ImportPreviewBuildResult BuildPreview(
        string connectionString,
        G3User selectedUser,
        string normeRexExecutablePath,
        IReadOnlyList<ImportPreviewItem> diffItems,
        IReadOnlyList<ScriptCheckoutFile> checkoutFiles,
        string customerScriptsCheckoutPath)
    {
        return new ImportPreviewBuildResult(true, diffItems, null);
    }
}
