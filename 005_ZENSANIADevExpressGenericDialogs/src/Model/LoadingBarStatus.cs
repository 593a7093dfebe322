using ZENSANIA.DevExpressGenericDialogs.Model;

namespace ZENSANIA.DevExpressGenericDialogs.Model
{
    /// <summary>
    ///     Represents the status of the loading bar.
    /// </summary>
    public class LoadingBarStatus
    {
        /// <summary>
        ///     Standard constructor.
        /// </summary>
        public LoadingBarStatus(bool show, string displayedText = null, int? percentage = null, bool? topMost = null,
            LoadingBarButton[] loadingBarButtons = null)
        {
            // Only Show is required; the other values stay null when omitted.
            Show = show;
            DisplayedText = displayedText;
            Percentage = percentage;
            TopMost = topMost;
            LoadingBarButtons = loadingBarButtons;
        }

        /// <summary>
        ///     Specifies whether the loading bar should be shown.
        /// </summary>
        public bool Show { get; set; }

        /// <summary>
        ///     The text displayed along with the loading bar.
        /// </summary>
        public string DisplayedText { get; set; }

        /// <summary>
        ///     The percentage to be displayed (optional).
        /// </summary>
        public int? Percentage { get; set; }

        /// <summary>
        ///     Specifies whether the loading bar should be topmost.
        /// </summary>
        public bool? TopMost { get; set; }

        /// <summary>
        ///     The buttons to include in the log dialog window.
        /// </summary>
        public LoadingBarButton[] LoadingBarButtons { get; set; }
    }

    /// <summary>
    ///     Represents a button displayed in the log dialog window.
    /// </summary>
    public class LoadingBarButton
    {
        /// <summary>
        ///     Standard constructor including optional values.
        /// </summary>
        public LoadingBarButton(string buttonText = null, bool visible = true, OnClickDelegate onClick = null)
        {
            // Width and Height are plain ints not set by the constructor, so they stay 0 unless
            // assigned.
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
        public int Width { get; set; }

        /// <summary>
        ///     The height of the button (optional).
        /// </summary>
        public int Height { get; set; }

        /// <summary>
        ///     Action to execute when the button is clicked.
        /// </summary>
        public OnClickDelegate OnClick { get; set; }

        /// <summary>
        ///     Delegate representing an action executed when the button is clicked.
        /// </summary>
        public delegate void OnClickDelegate();
    }
}
