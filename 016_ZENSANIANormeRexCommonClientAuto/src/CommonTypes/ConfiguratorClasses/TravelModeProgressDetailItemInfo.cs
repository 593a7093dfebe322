namespace ZENSANIA.NormeRex.Common.CommonTypes.ConfiguratorClasses
{
    /// <summary>
    /// One progress line of a travel-mode synchronisation.
    /// </summary>
    public class TravelModeProgressDetailItemInfo
    {
    }
}
