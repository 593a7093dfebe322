using ZENSANIA.NormeRex.Common.CommonTypes.Enums;

namespace ZENSANIA.NormeRex.Common.CommonTypes.Interfaces
{
    /// <summary>
    /// Tells the business layer which distribution and script variant the running process is.
    /// </summary>
    public interface IRuntimeInformationService
    {
        /// <summary>
        /// Distribution of the running process.
        /// </summary>
        PeldetecDistibution GetPeldetecDistibution();
        /// <summary>
        /// Script variant of the running process.
        /// </summary>
        ScriptVariant GetScriptVariant();
    }
}
