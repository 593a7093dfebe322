namespace ZENSANIA.NormeRex.Common.CommonTypes.EventTypes
{
    /// <summary>
    /// Program events that run scripts.
    /// </summary>
    public enum ProgramEventTypes
    {
        None
    }
}
