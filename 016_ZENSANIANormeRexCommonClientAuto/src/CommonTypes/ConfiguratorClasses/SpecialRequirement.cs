namespace ZENSANIA.NormeRex.Common.CommonTypes.ConfiguratorClasses
{
    /// <summary>
    /// A special requirement shown to the user by the configurator.
    /// </summary>
    public class SpecialRequirement
    {
    }
}
