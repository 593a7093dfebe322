namespace ZENSANIA.DevexpressGenericDialogsCore.Model
{
    /// <summary>
    /// Modell für Buttons unter der Loading-Bar
    /// </summary>
    public class LoadingBarButton
    {
        /// <summary>
        /// Delegat, welcher bei Klick ausgeführt wird
        /// </summary>
        public delegate void OnClickDelegate();

        /// <summary>
        ///  Wenn False, ist der Button nicht sichtbar
        /// </summary>
        public bool Visible { get; set; }

        public string ButtonText { get; set; }
        /// <summary>
        /// Width and Height are not set by the constructor, so they stay 0 unless they are assigned
        /// afterwards.
        /// </summary>
        public int Width { get; set; }
        public int Height { get; set; }
        public OnClickDelegate OnClick { get; set; }

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="buttonText">Der Text, welcher auf dem Button angezeigt werden soll</param>
        /// <param name="visible">Bestimmt ob der Button zum Start angezeigt werden soll</param>
        /// <param name="onClick">Delegate, welcher bei Klick ausgeführt werden soll</param>
        public LoadingBarButton(string buttonText = null, bool visible = true, OnClickDelegate onClick = null)
        {
            ButtonText = buttonText;
            Visible = visible;
            OnClick = onClick;
        }
    }
}
