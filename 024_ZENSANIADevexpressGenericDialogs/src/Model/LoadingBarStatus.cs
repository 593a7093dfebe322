namespace ZENSANIA.DevexpressGenericDialogsCore.Model
{
    /// <summary>
    /// Modell für den Status des LoadingBar-Dialoges
    /// </summary>
    public class LoadingBarStatus
    {
        /// <summary>
        /// Wenn true, wird die LoadingBar angezeigt
        /// </summary>
        public bool Show { get; set; }

        /// <summary>
        /// Text shown on the loading bar. A null value means no text is supplied.
        /// </summary>
        public string DisplayedText { get; set; }
        /// <summary>
        /// Progress value. A null value means no percentage is given.
        /// </summary>
        public int? Percentage { get; set; }

        /// <summary>
        /// Wenn True, wird das Loading-Fenster über ale anderen Fenster angezeigt
        /// </summary>
        public bool? TopMost { get; set; }

        /// <summary>
        /// Buttons shown under the loading bar. This may be null, which means no buttons are
        /// passed.
        /// </summary>
        public LoadingBarButton[] LoadingBarButtons { get; set; }

        /// <summary>
        /// Only show is required. Every other value defaults to null, so only the visibility is
        /// set.
        /// </summary>
        public LoadingBarStatus(bool show, string displayedText = null, int? percentage = null, bool? topMost = null,
            LoadingBarButton[] loadingBarButtons = null)
        {
            Show = show;
            DisplayedText = displayedText;
            Percentage = percentage;
            TopMost = topMost;
            LoadingBarButtons = loadingBarButtons;
        }
    }
}
