using System;

namespace ZENSANIA.DevExpressGenericDialogs.Model
{
    /// <summary>
    ///     Represents a button displayed in the log dialog window.
    /// </summary>
    public class LogDialogButton
    {
        /// <summary>
        ///     Delegate representing an action executed when the button is clicked.
        /// </summary>
        public delegate void OnClickDelegate();

        /// <summary>
        ///     Standard constructor including optional values.
        /// </summary>
        /// <param name="buttonText">The text displayed on the button.</param>
        /// <param name="visible">Specifies whether the button is visible.</param>
        /// <param name="onClick">Action to execute when the button is clicked.</param>
        /// <param name="width">The width of the button.</param>
        /// <param name="height">The height of the button (optional).</param>
        /// <param name="rightAllign">Specifies if the button should be right-aligned.</param>
        public LogDialogButton(string buttonText = null, bool visible = true, OnClickDelegate onClick = null,
            double? width = null, double? height = null, bool rightAllign = false)
        {
            // All values come from optional parameters, so a parameterless call gives a visible
            // button with no text, no action and automatic size.
            Width = width;
            Height = height;
            RightAllign = rightAllign;
            ButtonText = buttonText;
            Visible = visible;
            OnClick = onClick;
        }

        /// <summary>
        ///     Specifies whether the button is visible.
        /// </summary>
        public bool Visible { get; set; }

        /// <summary>
        ///     The text displayed on the button.
        /// </summary>
        public string ButtonText { get; set; }

        /// <summary>
        ///     The width of the button.
        /// </summary>
        public double? Width { get; set; }

        /// <summary>
        ///     The height of the button (optional).
        /// </summary>
        public double? Height { get; set; }

        /// <summary>
        ///     Specifies if the button should be right-aligned.
        /// </summary>
        public bool RightAllign { get; set; }

        /// <summary>
        ///     Action to execute when the button is clicked.
        /// </summary>
        public OnClickDelegate OnClick { get; set; }
    }
}
