/*
 * Describes an extra modal button: its text, CSS and icon classes, primary and cancel flags,
 * alignment (Left by default) and an async click handler that returns an object.
 */
using System;
using System.Threading.Tasks;

namespace ZENSANIA.DataTransfer.DTO.Modal
{
    public class ModalCustomButton
    {
        public string CssClass { get; set; }
        public string IconCss { get; set; }
        public bool Cancel { get; set; }
        public ModalCustomButtonAlignment Alignment { get; set; } = ModalCustomButtonAlignment.Left;
        public Func<Task<object>> OnClickReturn { get; set; }
        public bool Primary { get; set; }
        public string Text { get; set; }
    }
}
