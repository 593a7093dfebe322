using ZENSANIA.DevExpressGenericDialogs.Interface;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace ZENSANIA.DevExpressGenericDialogs.Model
{
    /// <summary>
    /// Bold caption label with no value; ElementWidth is not applied and ElementId is always
    /// Guid.Empty.
    /// </summary>
    public class HeaderFormElement : IDialogFormElement
    {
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
        ///     Form element breaks the flow.
        /// </summary>
        public bool IsFlowBreak { get; set; }

        /// <summary>
        ///     Header.
        /// </summary>
        public string Header { get; set; }

        public FrameworkElement FrameworkElement
        {
            get
            {
                // A new Label is built on every read, so each caller gets a separate control that
                // does not follow later Header changes.
                return new Label {Content = Header, FontWeight = FontWeights.Bold, Margin = new Thickness(5, 0, 5, 0)};
            }
        }

        /// <summary>
        ///     Focus on the given element.
        /// </summary>
        public void Focus()
        {
            //Not needed.
        }

        /// <summary>
        ///     Save state of the element in a dictionary.
        /// </summary>
        public Dictionary<string, object> GetState()
        {
            return new Dictionary<string, object>();
        }

        /// <summary>
        ///     Set state of the dict. to the element.
        /// </summary>
        public void SetState(Dictionary<string, object> state)
        {
            return;
        }
    }
}
