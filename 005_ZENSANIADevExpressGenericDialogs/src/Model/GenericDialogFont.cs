#region

using System.Windows;
using System.Windows.Media;

#endregion

namespace ZENSANIA.DevExpressGenericDialogs.Model
{
    /// <summary>
    /// Every part is nullable so that only the parts set are applied and the rest stay inherited.
    /// </summary>
    public class GenericDialogFont
    {
        /// <summary>
        /// Font family to apply; null keeps the inherited family.
        /// </summary>
        public FontFamily? FontFamily { get; set; }

        /// <summary>
        ///     Font size, e.g. 20.
        /// </summary>
        public double? FontSize { get; set; }

        /// <summary>
        ///     Font stretch, e.g. Centered.
        /// </summary>
        public FontStretch? FontStretch { get; set; }

        /// <summary>
        ///     Font style, e.g. Italic.
        /// </summary>
        public FontStyle? FontStyle { get; set; }

        /// <summary>
        ///     Font weight, e.g. Bold.
        /// </summary>
        public FontWeight? FontWeight { get; set; }
    }
}
