namespace ZENSANIA.NormeRex.Common.CommonTypes.ConfiguratorClasses
{
    /// <summary>
    /// Input of the client's attribute selector dialog.
    /// </summary>
    public class OpenConfiguratorAttributeSelectorDialogInputArgs
    {
    }
}
