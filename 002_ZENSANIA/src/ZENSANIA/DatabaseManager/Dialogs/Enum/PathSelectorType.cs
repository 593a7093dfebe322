namespace ZENSANIA.DatabaseManager.Dialogs.Enum
{
    /// <summary>
    /// What a path selector picks.
    /// </summary>
    public enum PathSelectorType
    {
        /// <summary>One existing file.</summary>
        File,

        /// <summary>One folder.</summary>
        Folder,

        /// <summary>Several files, joined with ';'.</summary>
        MultipleFiles,

        /// <summary>A file to write.</summary>
        SaveFile
    }
}
