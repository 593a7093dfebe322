/*
 * Form element with no control of its own: FrameworkElement always returns null and Focus does
 * nothing, while the common descriptive and layout properties can still be set.
 */
using System;
using System.Windows;
using DevExpress.Xpf.Editors;
using ZENSANIA.DevexpressGenericDialogsCore.Interface;

namespace ZENSANIA.DevexpressGenericDialogsCore.Model
{
    public class EmptyFormElement : IDialogFormElement
    {
        public Guid ElementId { get; }
        public string ElementName { get; set; }
        public string ElementDescription { get; set; }
        public string ElementHint { get; set; }
        public int? ElementWidth { get; set; }
        public bool IsFlowBreak { get; set; }
        public FrameworkElement FrameworkElement => null;

        public void Focus()
        {
        }
    }
}
