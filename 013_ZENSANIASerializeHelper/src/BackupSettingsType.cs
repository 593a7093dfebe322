using ZENSANIA.SerializeHelper.Model;

namespace ZENSANIA.SerializeHelper
{
    /// <summary>
    /// EverySave       - It save a copy of file for each save setting
    /// Daily           - It save a copy of file that is daily backup
    /// Weekly          - It save a copy of file that is weekly backup
    /// </summary>
    public enum BackupSettingsType
    {
        /// <summary>
        /// No Backup
        /// </summary>
        None = 0,

        /// <summary>
        /// It save a copy of file that is daily backup
        /// </summary>
        Daily,

        /// <summary>
        /// It save a copy of file that is weekly backup
        /// </summary>
        Weekly,

        /// <summary>
        /// It save a copy of file for each save setting
        /// </summary>
        EverySave,
    }
}
