namespace ZENSANIA.NormeRex.Common.CommonTypes.Enums
{
    /// <summary>
    /// Script variant the business layer compiles.
    /// </summary>
    public enum ScriptVariant
    {
        Standard,
        TrolleyExport
    }
}
