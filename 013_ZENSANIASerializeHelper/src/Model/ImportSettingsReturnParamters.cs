/*
 * Plain data holder pairing a success flag with a file name.
 */
namespace ZENSANIA.SerializeHelper.Model
{
    public class ImportSettingsReturnParamters
    {
        public bool Success { get; set; }
        public string FileName { get; set; }
    }
}
