namespace ZENSANIA.NormeRex.Common.CommonTypes.ScriptBaseClasses
{
    /// <summary>
    /// One file of a script checkout, addressed by its path relative to the checkout root.
    /// Scripts carry their bytes in Content, documentation files in ContentBytes.
    /// </summary>
    public class ScriptCheckoutFile
    {
        /// <summary>
        /// Path relative to the checkout root, for example "src/Category/Name/Name.cs".
        /// </summary>
        public string RelativePath { get; set; }

        /// <summary>
        /// Bytes of a script file or of the index.
        /// </summary>
        public byte[] Content { get; set; }

        /// <summary>
        /// Bytes of a binary or documentation file.
        /// </summary>
        public byte[] ContentBytes { get; set; }
    }
}
