namespace ZENSANIA.NormeRex.Common.DataTransferObjects.CustomScripts
{
    /// <summary>
    /// A customer script as the database knows it: its type and name.
    /// </summary>
    public class CustomScriptDto
    {
        /// <summary>
        /// Script type (the category folder of a checkout).
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Script name.
        /// </summary>
        public string Name { get; set; }
    }
}
