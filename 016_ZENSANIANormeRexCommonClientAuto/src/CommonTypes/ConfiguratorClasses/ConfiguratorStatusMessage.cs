namespace ZENSANIA.NormeRex.Common.CommonTypes.ConfiguratorClasses
{
    /// <summary>
    /// A status message of the configurator.
    /// </summary>
    public class ConfiguratorStatusMessage
    {
    }
}
