namespace ZENSANIA.DevexpressGenericDialogsCore.Model
{
    /// <summary>
    /// Modell für Buttons unter Generic Dialogen
    /// </summary>
    public class LogDialogButton
    {
        /// <summary>
        /// Parameterless callback that is run when the button is clicked.
        /// </summary>
        public delegate void OnClickDelegate();

        public bool Visible { get; set; }

        public string ButtonText { get; set; }

        /// <summary>
        /// A null Width or Height is treated as unset and gives no fixed size.
        /// </summary>
        public double? Width { get; set; }

        public double? Height { get; set; }

        /// <summary>
        /// When true, the button is placed on the right side of the button row.
        /// </summary>
        public bool RightAllign { get; set; }

        /// <summary>
        /// The callback may be null, because the constructor defaults it to null.
        /// </summary>
        public OnClickDelegate OnClick { get; set; }

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="buttonText">Der Text, welcher auf dem Button angezeigt werden soll</param>
        /// <param name="visible">Bestimmt ob der Button zum Start angezeigt werden soll</param>
        /// <param name="onClick">Delegate, welcher bei Klick ausgeführt werden soll</param>
        public LogDialogButton(string buttonText = null, bool visible = true, OnClickDelegate onClick = null,
            double? width = null, double? height = null, bool rightAllign = false)
        {
            Width = width;
            Height = height;
            RightAllign = rightAllign;
            ButtonText = buttonText;
            Visible = visible;
            OnClick = onClick;
        }
    }
}
