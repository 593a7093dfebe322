/*
 * Wraps a DevExpress DateEdit for picking a date, a date with time, or a time in a dialog form.
 * The constructor fixes the DatePickerType and creates the editor. FrameworkElement then sets the
 * layout, the calendar style, the initial value from DateTime and a mask chosen by DatePickerType,
 * and attaches a handler that writes edits back to DateTime.
 */
using System;
using System.Windows;
using DevExpress.Xpf.Editors;
using ZENSANIA.DevexpressGenericDialogsCore.Interface;

namespace ZENSANIA.DevexpressGenericDialogsCore.Model
{
    public class DatepickerFormElement : IDialogFormElement
    {
        public DatePickerType DatePickerType { get; set; }
        private FrameworkElement _frameworkElement;
        public Guid ElementId { get; set; }
        public string ElementName { get; set; }
        public string ElementDescription { get; set; }
        public string ElementHint { get; set; }
        public int? ElementWidth { get; set; }

        public FrameworkElement FrameworkElement
        {
            get
            {
                DateEdit.MaskUseAsDisplayFormat = true;
                DateEdit.HorizontalAlignment = HorizontalAlignment.Stretch;
                DateEdit.VerticalAlignment = VerticalAlignment.Center;
                DateEdit.VerticalContentAlignment = VerticalAlignment.Center;
                DateEdit.StyleSettings = new DateEditCalendarStyleSettings();
                if (ElementWidth.HasValue) DateEdit.Width = ElementWidth.Value;

                // On the first read the value is set before the change handler below is attached,
                // so this assignment does not itself write back to DateTime.
                DateEdit.EditValue = DateTime;

                switch (DatePickerType)
                {
                    case DatePickerType.Date:
                        // Date uses "d", DateTime uses "g", and Time uses "T", which are standard
                        // .NET DateTime format strings.
                        DateEdit.Mask = "d";
                        break;
                    case DatePickerType.DateTime:
                        DateEdit.Mask = "g";
                        break;
                    case DatePickerType.Time:
                        DateEdit.Mask = "T";
                        // Time mode replaces the calendar style set above with a picker style.
                        // Date and DateTime keep the calendar.
                        DateEdit.StyleSettings = new DateEditPickerStyleSettings();
                        break;
                }

                // This handler is attached on every read of FrameworkElement, not once in the
                // constructor. A new value that is not a DateTime, such as null, leaves DateTime
                // null.
                DateEdit.EditValueChanged += (sender, args) => { DateTime = args.NewValue as DateTime?; };


                _frameworkElement = DateEdit;
                return _frameworkElement;
            }
        }

        public void Focus()
        {
            DateEdit?.Focus();
        }

        public bool IsFlowBreak { get; set; }

        public DateTime? DateTime { get; set; }

        public DateEdit DateEdit { get; private set; }

        public DatepickerFormElement(DatePickerType datePickerType)
        {
            DatePickerType = datePickerType;
            DateEdit = new DateEdit();
        }
    }
}
