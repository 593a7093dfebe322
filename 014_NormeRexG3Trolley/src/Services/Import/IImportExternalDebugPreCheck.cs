using ZENSANIA.NormeRex.Common.CommonTypes.ScriptBaseClasses;
using DbG3User = NormeRex.G3.Trolley.Services.Database.G3User;

namespace NormeRex.G3.Trolley.Services.Import;

/// <summary>
/// The preview grid and the import both rely on the order of its items, so the order of checkout
/// file discovery must be kept.
/// </summary>
public interface IImportExternalDebugPreCheck
{
    /// <summary>
    /// Runs External Debug opportunistically before the grid is shown and returns
    /// a colored result per checkout JSON, matching the checkout file discovery order.
    /// </summary>
    ImportPreviewBuildResult BuildPreview(string connectionString, DbG3User selectedUser,
        string normeRexExecutablePath, IReadOnlyList<ImportPreviewItem> diffItems,
        IReadOnlyList<ScriptCheckoutFile> checkoutFiles, string customerScriptsCheckoutPath);
}
