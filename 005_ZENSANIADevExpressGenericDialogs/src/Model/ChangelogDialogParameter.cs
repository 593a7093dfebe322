using ZENSANIA.DataTransfer.DTO.Changelog;

namespace ZENSANIA.DevExpressGenericDialogs.Model
{
    /// <summary>
    /// Display strings for the changelog dialog; every default can be overridden per call.
    /// </summary>
    public class ChangelogDialogParameter
    {
        /// <summary>
        ///     Show all Changelogs.
        /// </summary>
        public ChangelogDto Changelogs { get; set; }

        /// <summary>
        ///     Title of the Window.
        /// </summary>
        public string WindowTitle { get; set; } = "Changelogs";

        /// <summary>
        ///     Text for the ShowAll Button
        /// </summary>
        public string ShowAllButtonText { get; set; } = "Show all...";

        /// <summary>
        ///     Header for component column.
        /// </summary>
        public string ColumnComponentHeader { get; set; } = "Component";

        /// <summary>
        ///     Header for number column.
        /// </summary>
        public string ColumnNumberHeader { get; set; } = "No.";

        /// <summary>
        ///     Header for type column.
        /// </summary>
        public string ColumnTypeHeader { get; set; } = "Type";

        /// <summary>
        ///     Header for title column.
        /// </summary>
        public string ColumnTitleHeader { get; set; } = "Title";
    }
}
