using DevExpress.Xpf.Editors;
using ZENSANIA.DevExpressGenericDialogs.Interface;
using System;
using System.Collections.Generic;
using System.Windows;

namespace ZENSANIA.DevExpressGenericDialogs.Model
{
    /// <summary>
    /// Date, date-time or time input; the picker type is fixed at construction but can be changed
    /// before the control is read.
    /// </summary>
    public class DatepickerFormElement : IDialogFormElement
    {
        private FrameworkElement _frameworkElement;

        public DatepickerFormElement(DatePickerType datePickerType)
        {
            DatePickerType = datePickerType;

            DateEdit = new DateEdit();
        }

        /// <summary>
        ///     Specify to either show the date or datetime widget.
        /// </summary>
        public DatePickerType DatePickerType { get; set; }

        /// <summary>
        ///     Unique Element ID.
        /// </summary>
        public Guid ElementId { get; set; }

        /// <summary>
        ///     The Element name is also the property name in the given data model.
        /// </summary>
        public string ElementName { get; set; }

        /// <summary>
        ///     Label for Edit component.
        /// </summary>
        public string ElementDescription { get; set; }

        /// <summary>
        ///     Hint for Edit component.
        /// </summary>
        public string ElementHint { get; set; }

        /// <summary>
        ///     Width of the edit component. Null, for variable width.
        /// </summary>
        public int? ElementWidth { get; set; }

        public FrameworkElement FrameworkElement
        {
            get
            {
                // Display follows the same mask as editing, so what is shown matches what can be
                // typed.
                DateEdit.MaskUseAsDisplayFormat = true;
                DateEdit.HorizontalAlignment = HorizontalAlignment.Stretch;
                DateEdit.VerticalAlignment = VerticalAlignment.Center;
                DateEdit.VerticalContentAlignment = VerticalAlignment.Center;

                // Calendar style is the default, and only the Time case replaces it with a picker
                // below.
                DateEdit.StyleSettings = new DateEditCalendarStyleSettings();

                if (ElementWidth != null)
                {
                    DateEdit.Width = (int) ElementWidth;
                }

                // The value is assigned before the mask is chosen below.
                DateEdit.EditValue = DateTime;

                switch (DatePickerType)
                {
                    case DatePickerType.Date:
                        DateEdit.Mask = "d";
                        break;
                    case DatePickerType.DateTime:
                        DateEdit.Mask = "g"; // g yyyy-MM-dd HH:mm
                        break;
                    case DatePickerType.Time:
                        DateEdit.Mask = "T";
                        DateEdit.StyleSettings = new DateEditPickerStyleSettings();
                        break;
                }

                // Subscribes on every read, so reading FrameworkElement several times adds
                // duplicate handlers; each writes the same value.
                DateEdit.EditValueChanged += (sender, args) => { DateTime = args.NewValue as DateTime?; };

                _frameworkElement = DateEdit;

                return _frameworkElement;
            }
        }

        /// <summary>
        ///     Focus on the given element.
        /// </summary>
        public void Focus()
        {
            DateEdit?.Focus();
        }

        /// <summary>
        ///     Form element breaks the flow.
        /// </summary>
        public bool IsFlowBreak { get; set; }

        /// <summary>
        ///     The Actual DateTime.
        /// </summary>
        public DateTime? DateTime { get; set; }

        /// <summary>
        ///     DateEdit Control.
        /// </summary>
        public DateEdit DateEdit { get; private set; }

        /// <summary>
        ///     Save state of the element in a dictionary.
        /// </summary>
        public Dictionary<string, object> GetState()
        {
            return new Dictionary<string, object>
            {
                {"DateTime", DateTime}
            };
        }

        /// <summary>
        ///     Set state of the dict. to the element.
        /// </summary>
        public void SetState(Dictionary<string, object> state)
        {
            if (state.TryGetValue("DateTime", out var dateTimeObj))
            {
                // A value that is not a DateTime becomes null, clearing the date rather than
                // keeping the previous one.
                DateTime = dateTimeObj as DateTime?;
            }

            if (DateEdit != null)
            {
                DateEdit.EditValue = DateTime;
            }
        }
    }
}
