using System.Collections.Generic;

namespace ZENSANIA.DataTransfer.DTO.Modal
{
    /// <summary>
    /// Dialog settings; CloseOnEscape and ShowCloseButton default to true, other flags to false,
    /// sizes to null.
    /// </summary>
    public class ModalOptions
    {
        public bool AllowResizing { get; set; }
        /// <summary>
        /// Add multiple buttons from ModalButtons
        /// </summary>
        public List<ModalButtons> Buttons { get; set; }
        public string Class { get; set; }
        public List<ModalCustomButton> CustomButtons { get; set; }
        public DialogSize? DialogSize { get; set; }
        /// <summary>
        /// Sets the button display behaviour. Defaults to false
        /// </summary>
        public bool DisableAutoButtons { get; set; }
        public string Height { get; set; }
        public DialogSize? HorizontalDialogSize { get; set; }
        /// <summary>
        /// Sets the press escape key to close component. Defaults to true
        /// </summary>
        public bool CloseOnEscape { get; set; } = true;
        /// <summary>
        /// Shows modal or inline. Defaults to false
        /// </summary>
        public bool IsModal { get; set; }
        /// <summary>
        /// Sets the display of the close(x) button in the header. Defaults to true
        /// </summary>
        public bool ShowCloseButton { get; set; } = true;
        public string TitleIconClass { get; set; }
        public string Width { get; set; }

        /// <summary>
        /// Default constructor
        /// </summary>
        public ModalOptions() { }
        /// <summary>
        /// Initially sets the size of the modal
        /// </summary>
        /// <param name="dialogSize">Modal size</param>
        /// <param name="horizontalDialogSize">Modal horizontal size, if this is defined it will use the correct size on portrait or landscape mode</param>
        public ModalOptions(DialogSize? dialogSize, DialogSize? horizontalDialogSize = default)
        {
            DialogSize = dialogSize;
            HorizontalDialogSize = horizontalDialogSize;
        }
    }
}
