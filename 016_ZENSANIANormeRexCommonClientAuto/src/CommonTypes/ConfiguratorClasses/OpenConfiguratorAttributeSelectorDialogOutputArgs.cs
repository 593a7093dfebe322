namespace ZENSANIA.NormeRex.Common.CommonTypes.ConfiguratorClasses
{
    /// <summary>
    /// Output of the client's attribute selector dialog.
    /// </summary>
    public class OpenConfiguratorAttributeSelectorDialogOutputArgs
    {
    }
}
