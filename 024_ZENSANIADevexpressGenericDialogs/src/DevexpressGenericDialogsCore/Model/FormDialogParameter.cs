/*
 * Holds the settings for a form dialog: title, message, element and description widths, optional
 * height and width overrides, and label text alignment.
 */
using System.Windows;

namespace DevexpressGenericDialogsCore.Model
{
    public class FormDialogParameter
    {
        public string DialogTitle { get; set; }
        public string Message { get; set; }

        public int? ElementsWidth { get; set; }

        public double DescriptionWidth { get; set; }

        public double? OverwriteHeight { get; set; }

        public double? OverwriteWidth { get; set; }

        public TextAlignment LabelHorizontalAlignment { get; set; }
    }
}
