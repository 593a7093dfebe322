/*
 * Form element that shows a bold caption instead of an input. FrameworkElement builds a Label from
 * Header with small side margins, and Focus does nothing because there is nothing to edit.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ZENSANIA.DevexpressGenericDialogsCore.Interface;

namespace ZENSANIA.DevexpressGenericDialogsCore.Model
{
    public class HeaderFormElement : IDialogFormElement
    {
        public Guid ElementId { get; }
        public string ElementName { get; set; }
        public string ElementDescription { get; set; }
        public string ElementHint { get; set; }
        public int? ElementWidth { get; set; }
        public bool IsFlowBreak { get; set; }

        public string Header { get; set; }

        public FrameworkElement FrameworkElement
        {
            get
            {
                // A new Label is built on every read, so two reads return two separate controls.
                Label l = new Label();
                l.Content = Header;
                l.FontWeight = FontWeights.Bold;
                l.Margin = new Thickness(5,0,5,0);

                return l;
            }
        }

        public void Focus()
        {
           
        }
    }
}
