using ZENSANIA.DevExpressGenericDialogs.Interface;
using System;
using System.Collections.Generic;
using System.Windows;

namespace ZENSANIA.DevExpressGenericDialogs.Model
{
    /// <summary>
    /// Placeholder element that produces no control and holds no state.
    /// </summary>
    public class EmptyFormElement : IDialogFormElement
    {
        public EmptyFormElement()
        {
            // ElementId has no setter and is never assigned, so it is always Guid.Empty.
            ;
        }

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

        public FrameworkElement FrameworkElement
        {
            // Always null, so code placing elements has to cope with a missing control.
            get { return null; }
        }

        /// <summary>
        ///     Focus on the given element.
        /// </summary>
        public void Focus()
        {
            ;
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
            return new Dictionary<string, object>();
        }

        /// <summary>
        ///     Set state of the dict. to the element.
        /// </summary>
        public void SetState(Dictionary<string, object> state)
        {
            ;
        }
    }
}
