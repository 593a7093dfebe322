/*
 * Tells the business layer that it runs as the TrolleyExport distribution and script variant. Both
 * answers are fixed and do not depend on the database or settings.
 */
using ZENSANIA.NormeRex.Common.CommonTypes.Enums;
using ZENSANIA.NormeRex.Common.CommonTypes.Interfaces;
using ZENSANIA.NormeRex.Common.CommonTypes.Settings;

namespace NormeRex.G3.Trolley.Hosting;

internal sealed class NormeRexRuntimeInformationService : IRuntimeInformationService
{
    public PeldetecDistibution GetPeldetecDistibution()
    {
        return PeldetecDistibution.TrolleyExport;
    }

    public ScriptVariant GetScriptVariant()
    {
        return ScriptVariant.TrolleyExport;
    }
}
