namespace ZENSANIA.NormeRex.Common.CommonTypes.Enums
{
    /// <summary>
    /// Distribution the business layer runs in.
    /// </summary>
    public enum PeldetecDistibution
    {
        Standard,
        TrolleyExport
    }
}
