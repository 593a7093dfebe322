/*
 * Groups a font family, size, stretch, style and weight for a dialog. Each of these may be left
 * null.
 */
using System.Windows;
using System.Windows.Media;

namespace ZENSANIA.DevexpressGenericDialogsCore.Model
{
    public class GenericDialogFont
    {
        public FontFamily FontFamily { get; set; }
        public double? FontSize { get; set; }
        public FontStretch? FontStretch { get; set; }
        public FontStyle? FontStyle { get; set; }
        public FontWeight? FontWeight { get; set; }
    }
}
