namespace ZENSANIA.NormeRex.Common.CommonTypes.EventTypes
{
    /// <summary>
    /// State of the client's busy indicator.
    /// </summary>
    public enum BusyIndicatorState
    {
        Hidden,
        Visible
    }
}
