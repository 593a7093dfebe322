#region

using System;

#endregion

namespace ZENSANIA.DevExpressGenericDialogs.Model
{
    /// <summary>
    /// Non-generic shorthand that fixes the return value type to FormDialogResult.
    /// </summary>
    public class ButtonDefinition : ButtonDefinition<FormDialogResult>
    {
    }

    /// <summary>
    /// Describes one dialog button; ReturnValue is only meaningful when CloseOnClick stays true,
    /// which is the default.
    /// </summary>
    public class ButtonDefinition<T>
    {
        /// <summary>
        ///     Close Dialog on click.
        /// </summary>
        public bool CloseOnClick { get; set; } = true;

        /// <summary>
        ///     Text on the button
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        ///     Hint for button
        /// </summary>
        public string Hint { get; set; }

        /// <summary>
        ///     Action to perform on click.
        /// </summary>
        public Action Action { get; set; }

        /// <summary>
        ///     Return this value is dialog is closed (CloseOnClick = true)
        /// </summary>
        public T ReturnValue { get; set; }
    }
}
