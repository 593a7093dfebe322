/*
 * Plain data holder for a default extension and a filter string.
 */
namespace ZENSANIA.SerializeHelper.Model
{
    public class ImportSettingsParamters
    {
        public string DefaultExt { get; set; }
        public string Filter { get; set; }
    }
}
