#region

using System.Windows;

#endregion

namespace ZENSANIA.DevExpressGenericDialogs.Model
{
    /// <summary>
    /// Layout settings for a form dialog; null sizes leave sizing to automatic layout.
    /// </summary>
    public class FormDialogParameter
    {
        /// <summary>
        ///     Dialog Title.
        /// </summary>
        public string DialogTitle { get; set; }

        /// <summary>
        ///     Optional Message.
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        ///     Width of the item/elements.
        ///     If null, elements use width identical to their corresponding columns width.
        /// </summary>
        public int? ElementsWidth { get; set; }

        /// <summary>
        ///     Width of the description.
        /// </summary>
        public double? DescriptionWidth { get; set; }

        /// <summary>
        ///     Height of the Window, which is calculated automatically.
        /// </summary>
        public double? OverwriteHeight { get; set; }

        /// <summary>
        ///     Width of the Window, which is calculated automatically.
        /// </summary>
        public double? OverwriteWidth { get; set; }

        /// <summary>
        ///     Horizontal Label Alignment.
        /// </summary>
        public TextAlignment LabelHorizontalAlignment { get; set; }
    }
}
