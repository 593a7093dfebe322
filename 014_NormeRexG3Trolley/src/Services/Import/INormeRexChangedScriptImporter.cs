using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.NormeRex.Business.Contracts.Services;
using ZENSANIA.NormeRex.Common.CommonTypes.ScriptBaseClasses;
using DbG3User = NormeRex.G3.Trolley.Services.Database.G3User;

namespace NormeRex.G3.Trolley.Services.Import;

/// <summary>
/// The NormeRex Changed Scripts Import behind this interface is separate from the preview.
/// Passing false for saveChangedScripts runs it without persisting, and the caller decides whether
/// that happens.
/// </summary>
public interface INormeRexChangedScriptImporter
{
    /// <summary>
    /// Runs the NormeRex Changed Scripts Import with the supplied checkout set.
    /// Callers own the decision to persist.
    /// </summary>
    Result<ImportChangedScriptsResult> ImportChangedScripts(string connectionString,
        DbG3User selectedUser, string normeRexExecutablePath,
        IReadOnlyList<ScriptCheckoutFile> checkoutFiles,
        bool saveChangedScripts = true);
}
