/*
 * Builds a two-column grid of labelled form controls, with an optional message across the top, and
 * hands it with the title to an OldFormDialogWindow. The grid is generated once in the
 * constructor, so entries added to DialogFormElements afterwards are not shown. Each created
 * control is stored in DialogFormUiElements under the same key as its element.
 */
using ZENSANIA.DatabaseManager.Dialogs.Enum;
using ZENSANIA.DatabaseManager.Dialogs.Interface;
using ZENSANIA.DatabaseManager.Dialogs.Model;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace ZENSANIA.DatabaseManager.Dialogs
{
    /// <summary>
    /// This is an old dialog window. Use <see cref="FormDialog"/> instead!
    /// </summary>
    public class OldFormDialog
    {
        public OldFormDialog(string title, string message, Dictionary<string, IDialogFormElement>? dialogFormElements = null)
        {
            DialogFormElements = dialogFormElements ?? new Dictionary<string, IDialogFormElement>();
            DialogFormUiElements = new Dictionary<string, object>();

            Title = title;
            Message = message;

            // GenerateContent reads Message and DialogFormElements, so both must be set before
            // this line.
            Dialog = new(title, GenerateContent());
        }

        public OldFormDialogWindow Dialog { get; }
        public Dictionary<string, IDialogFormElement> DialogFormElements { get; set; }
        public Dictionary<string, object> DialogFormUiElements { get; }
        public string Message { get; }
        public string Title { get; }

        private Grid GenerateContent()
        {
            var parentGrid = new Grid();
            parentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            parentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            var rowIndex = 0;
            // A whitespace-only message adds no row, so the first element then takes row 0.
            if (!string.IsNullOrWhiteSpace(Message))
            {
                parentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var message = new TextBlock
                {
                    Text = Message,
                    TextWrapping = TextWrapping.Wrap,
                    Margin = new Thickness(5, 5, 5, 10)
                };
                Grid.SetRow(message, rowIndex);
                Grid.SetColumn(message, 0);
                Grid.SetColumnSpan(message, 2);
                parentGrid.Children.Add(message);
                rowIndex++;
            }

            // Rows follow the dictionary's enumeration order, one auto-height row per element
            // below the message row.
            foreach (var element in DialogFormElements)
            {
                parentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                // The label falls back to the dictionary key when the element has no description,
                // and carries the hint as its tooltip.
                var label = new TextBlock
                {
                    Text = element.Value.ElementDescription ?? element.Key,
                    ToolTip = element.Value.ElementHint,
                    VerticalAlignment = VerticalAlignment.Center,
                    Margin = new Thickness(5, 4, 8, 4)
                };
                Grid.SetRow(label, rowIndex);
                Grid.SetColumn(label, 0);
                parentGrid.Children.Add(label);

                var control = element.Value.GetControl();
                control.MinWidth = 200; //The minwidth is to force a size on default setting.
                control.Margin = new Thickness(5, 4, 5, 4);
                Grid.SetRow(control, rowIndex);
                Grid.SetColumn(control, 1);
                parentGrid.Children.Add(control);
                // Keys are unique in the source dictionary, so this Add cannot collide; callers
                // look up controls by the same key they used for the element.
                DialogFormUiElements.Add(element.Key, control);

                rowIndex++;
            }

            return parentGrid;
        }
    }
}
