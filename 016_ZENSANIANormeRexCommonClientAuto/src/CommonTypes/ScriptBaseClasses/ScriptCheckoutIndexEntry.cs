namespace ZENSANIA.NormeRex.Common.CommonTypes.ScriptBaseClasses
{
    /// <summary>
    /// One script or documentation file of a checkout as it was exported: where it lies and the hash of its content then.
    /// </summary>
    public class ScriptCheckoutIndexEntry
    {
        /// <summary>
        /// Identifies the script in the database.
        /// </summary>
        public string Identifier { get; set; }

        /// <summary>
        /// Path relative to the checkout root.
        /// </summary>
        public string RelativePath { get; set; }

        /// <summary>
        /// Hash of the exported content (see <see cref="ScriptCheckoutIndex.ComputeContentHash"/>).
        /// </summary>
        public string HashCode { get; set; }

        /// <summary>
        /// File extension with its dot.
        /// </summary>
        public string Extension { get; set; }
    }
}
