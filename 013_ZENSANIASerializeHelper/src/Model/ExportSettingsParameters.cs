/*
 * Plain data holder for three strings: a default extension, a file name and a filter.
 */
using ZENSANIA.DataTransfer.DTO.Common;

namespace ZENSANIA.SerializeHelper.Model
{
    public class ExportSettingsParameters
    {
        public string DefaultExt { get; set; }
        public string FileName { get; set; }
        public string Filter { get; set; }
    }
}
