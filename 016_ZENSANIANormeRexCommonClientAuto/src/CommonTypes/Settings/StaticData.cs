using ZENSANIA.DataTransfer.Model.Scripts;

namespace ZENSANIA.NormeRex.Common.CommonTypes.Settings
{
    /// <summary>
    /// Process-wide settings the business layer reads: the database connection and the script configuration.
    /// </summary>
    public static class StaticData
    {
        /// <summary>
        /// Connection string of the G3 database.
        /// </summary>
        public static string ConnectionString { get; set; }

        /// <summary>
        /// Usings and external assemblies for compiling scripts.
        /// </summary>
        public static ScriptConfiguration ScriptConfiguration { get; set; }
    }
}
