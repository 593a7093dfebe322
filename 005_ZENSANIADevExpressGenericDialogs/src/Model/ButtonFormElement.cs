using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Core;
using ZENSANIA.DevExpressGenericDialogs.Interface;

namespace ZENSANIA.DevExpressGenericDialogs.Model
{
    /// <summary>
    /// Form element wrapping a single SimpleButton; it has no value, so its state is always an
    /// empty dictionary.
    /// </summary>
    public class ButtonFormElement : IDialogFormElement
    {
        private FrameworkElement _frameworkElement;

        public ButtonFormElement()
        {
            // A fresh id per instance, and ElementId has no setter, so it cannot be changed
            // afterwards.
            ElementId = Guid.NewGuid();
            ButtonEdit = new SimpleButton();
            // The handler reads ButtonClick at click time, so a delegate assigned after
            // construction is still invoked; a null delegate does nothing.
            ButtonEdit.Click += (sender, args) => { ButtonClick?.Invoke(); };
        }

        public delegate void ButtonClickDelegate();

        /// <summary>
        ///     Button Action.
        /// </summary>
        public ButtonClickDelegate ButtonClick { get; set; }

        /// <summary>
        ///     Button Text.
        /// </summary>
        public string ButtonText { get; set; }

        /// <summary>
        ///     Button Control
        /// </summary>
        public SimpleButton ButtonEdit { get; set; }

        /// <summary>
        ///     Unique Element ID.
        /// </summary>
        public Guid ElementId { get; }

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

        /// <summary>
        /// Each read copies ButtonText into the same button instance, so the control reflects text
        /// changes made before the last read; ElementWidth is not applied here.
        /// </summary>
        public FrameworkElement FrameworkElement
        {
            get
            {
                ButtonEdit.Content = ButtonText;

                _frameworkElement = ButtonEdit;

                return _frameworkElement;
            }
        }

        /// <summary>
        ///     Focus on the given element.
        /// </summary>
        public void Focus()
        {
            ButtonEdit.Focus();
        }

        /// <summary>
        ///     Form element breaks the flow.
        /// </summary>
        public bool IsFlowBreak { get; set; }

        /// <summary>
        ///     Save state of the element in a dictionary.
        /// </summary>
        public Dictionary<string, object> GetState()
        {
            return new Dictionary<string, object>
            {
            };
        }

        /// <summary>
        ///     Set state of the dict. to the element.
        /// </summary>
        public void SetState(Dictionary<string, object> state)
        {
        }
    }
}
