/*
 * Wraps a DevExpress SimpleButton as a dialog form element. The constructor gives it a new id,
 * creates the button and routes the button's Click event to the ButtonClick delegate. Reading
 * FrameworkElement copies ButtonText onto that same button and returns it.
 */
using System;
using System.Windows;
using DevExpress.Xpf.Core;
using ZENSANIA.DevexpressGenericDialogsCore.Interface;
using ZENSANIA.DevexpressGenericDialogsCore.Model;

namespace ZENSANIA.DevexpressGenericDialogsCore.Model
{
    public class ButtonFormElement : IDialogFormElement
    {
        public delegate void ButtonClickDelegate();
        private FrameworkElement _frameworkElement;

        public Guid ElementId { get; }
        public string ElementName { get; set; }
        public string ElementDescription { get; set; }
        public string ElementHint { get; set; }
        public int? ElementWidth { get; set; }

        public bool IsFlowBreak { get; set; }

        public string ButtonText { get; set; }

        public SimpleButton ButtonEdit { get; set; }
        public ButtonClickDelegate ButtonClick { get; set; }

        public FrameworkElement FrameworkElement
        {
            get
            {
                // The text is applied again on each read, so a ButtonText set after construction
                // still shows once the control is taken for layout.
                ButtonEdit.Content = ButtonText;
                _frameworkElement = ButtonEdit;
                return _frameworkElement;
            }
        }

        public void Focus()
        {
            ButtonEdit.Focus();
        }
        

        public ButtonFormElement()
        {
            ElementId = Guid.NewGuid();
            ButtonEdit = new SimpleButton();

            ButtonEdit.Click += (sender, args) =>
            {
                // The delegate is looked up when the click happens, so a ButtonClick assigned
                // after construction is the one that gets called.
                ButtonClick();
            };
        }
    }
}
