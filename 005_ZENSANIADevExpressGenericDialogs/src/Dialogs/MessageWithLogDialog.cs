/*
 * Builds a DXDialog with an OK button that shows a message, an optional 32x32 icon, a read-only
 * log and an optional row of caller-defined buttons. The list-based constructor turns the entries
 * into one string with Extensions.ConvertLogEntries and passes it to the string-based constructor,
 * which does all the work. That constructor lays everything out in a two-column grid built in
 * code. Each log line is coloured when it holds one of four marker tags, and the tag is removed.
 * The class never shows the dialog itself; the caller displays Dialog.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Drawing;
using System.Windows.Documents;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DevExpress.Xpf.Core;
using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.DevExpressGenericDialogs.Helper;
using ZENSANIA.DevExpressGenericDialogs.Model;
using Brushes = System.Windows.Media.Brushes;
using GridControl = DevExpress.Xpf.Grid.GridControl;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using LogEntry = ZENSANIA.DataTransfer.DTO.Common.LogEntry;
using TextBox = System.Windows.Controls.TextBox;
using VerticalAlignment = System.Windows.VerticalAlignment;

namespace ZENSANIA.DevExpressGenericDialogs.Dialogs;

public class MessageWithLogDialog
{
    /// <summary>
    /// Filled in completely by the constructor; the caller shows it.
    /// </summary>
    public DXDialog Dialog { get; set; }

    public MessageWithLogDialog(string title, string message, List<LogEntry> log, Icon? image = null, Window? owner = null, params LogDialogButton[]? saveLogButtons) : this(title, message,
        Extensions.ConvertLogEntries(log), image, owner, saveLogButtons)
    {
    }

    public MessageWithLogDialog(string title, string message, string log, Icon? image = null, Window? owner = null, params LogDialogButton[]? saveLogButtons)
    {
        // The dialog has a fixed 500x400 size and starts centred on the screen, even when an owner
        // is given.
        Dialog = new DXDialog(title, DialogButtons.Ok)
        {
            Height = 400,
            Width = 500,
            WindowStartupLocation = WindowStartupLocation.CenterScreen,
            ShowIcon = false
        };
        if (owner != null)
        {
            Dialog.Owner = owner;
        }

        // Column 0 fits the icon and column 1 takes the remaining width. Row 0 holds the icon and
        // the message, and row 1, with star height, holds the log across both columns.
        var grid = new Grid();

        grid.ColumnDefinitions.Add(new ColumnDefinition
        {
            Width = GridLength.Auto
        });

        grid.ColumnDefinitions.Add(new ColumnDefinition
        {
            Width = new GridLength(1, GridUnitType.Star)
        });

        grid.RowDefinitions.Add(new RowDefinition
        {
            Height = GridLength.Auto
        });

        grid.RowDefinitions.Add(new RowDefinition
        {
            Height = new GridLength(1, GridUnitType.Star)
        });


        // A third row, sized to its content, is added only when at least one button is given; the
        // buttons are placed in it.
        if (saveLogButtons is not null && saveLogButtons.Any())
        {
            grid.RowDefinitions.Add(new RowDefinition
            {
                Height = GridLength.Auto
            });
        }

        if (image != null)
        {
            // The Win32 icon handle becomes a WPF bitmap shown at 32x32 in row 0, column 0.
            var img = new System.Windows.Controls.Image
            {
                Source = Imaging.CreateBitmapSourceFromHIcon(image.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions()),
                Height = 32,
                Width = 32,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(5, 5, 5, 5)
            };
            Grid.SetRow(img, 0);
            Grid.SetColumn(img, 0);
            grid.Children.Add(img);
        }

        // Placed in column 1, to the right of the icon. Because row 0 sizes to its content,
        // MinHeight keeps that row at least 60 plus margins tall.
        var tbx = new TextBlock
        {
            Text = message,
            Margin = new Thickness(5,5,5,5),
            HorizontalAlignment = HorizontalAlignment.Stretch,
            VerticalAlignment = VerticalAlignment.Stretch,
            MinHeight = 60
        };
        Grid.SetRow(tbx, 0);
        Grid.SetColumn(tbx, 1);
        grid.Children.Add(tbx);

        var rrx = new RichTextBox
        {
            Margin = new Thickness(5,5,5,5),
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
            HorizontalScrollBarVisibility = ScrollBarVisibility.Auto,
            HorizontalContentAlignment = HorizontalAlignment.Stretch,
            VerticalContentAlignment = VerticalAlignment.Stretch,
            IsReadOnly = true,
        };
        // An implicit style for every Paragraph in the box sets paragraph margins to 2, which
        // keeps log lines close together.
        var style = new Style(typeof(Paragraph));
        style.Setters.Add(new Setter(Paragraph.MarginProperty, new Thickness(2)));
        rrx.Resources.Add(typeof(Paragraph), style);

        using (var reader = new StringReader(log))
        {
            string? line;
            while ((line = reader.ReadLine()) != null)
            {
                // Markers are checked in this order: red, green, gray, orange. The first match
                // sets the colour and only that tag is removed, wherever it sits. For example,
                // "<TextColourRed>Failed<TextColourGreen>" shows "Failed<TextColourGreen>" in red.
                if (line.Contains("<TextColourRed>"))
                {
                    // An empty range at the document end is used to append the line there, with a
                    // newline so each log line gets its own line.
                    var textRange = new TextRange(rrx.Document.ContentEnd, rrx.Document.ContentEnd);
                    textRange.Text = line.Replace("<TextColourRed>","") + Environment.NewLine;
                    textRange.ApplyPropertyValue(TextElement.ForegroundProperty, Brushes.Red);
                }
                else if (line.Contains("<TextColourGreen>"))
                {
                    var textRange = new TextRange(rrx.Document.ContentEnd, rrx.Document.ContentEnd);
                    textRange.Text = line.Replace("<TextColourGreen>","") + Environment.NewLine;
                    textRange.ApplyPropertyValue(TextElement.ForegroundProperty, Brushes.Green);
                }
                else if (line.Contains("<TextColourGray>"))
                {
                    var textRange = new TextRange(rrx.Document.ContentEnd, rrx.Document.ContentEnd);
                    textRange.Text = line.Replace("<TextColourGray>","") + Environment.NewLine;
                    textRange.ApplyPropertyValue(TextElement.ForegroundProperty, Brushes.Gray);
                }
                else if (line.Contains("<TextColourOrange>"))
                {
                    var textRange = new TextRange(rrx.Document.ContentEnd, rrx.Document.ContentEnd);
                    textRange.Text = line.Replace("<TextColourOrange>","") + Environment.NewLine;
                    textRange.ApplyPropertyValue(TextElement.ForegroundProperty, Brushes.Orange);
                }
                else
                {
                    // Lines without a marker keep the default foreground.
                    var textRange = new TextRange(rrx.Document.ContentEnd, rrx.Document.ContentEnd);
                    textRange.Text = line + Environment.NewLine;
                }
            }
        }
        // The log spans both columns of the star-height row, so it takes the space left after the
        // message row.
        Grid.SetRow(rrx, 1);
        Grid.SetColumn(rrx, 0);
        Grid.SetColumnSpan(rrx, 2);
        grid.Children.Add(rrx);

        if (saveLogButtons is not null && saveLogButtons.Any())
        {
            foreach (var button in saveLogButtons)
            {
                // Each button takes its text, left or right alignment and visibility from its
                // LogDialogButton. Collapsed buttons take no space.
                var bttn = new System.Windows.Controls.Button
                {
                    Content = button.ButtonText,
                    HorizontalAlignment = button.RightAllign ? HorizontalAlignment.Right : HorizontalAlignment.Left,
                    Visibility = button.Visible ? Visibility.Visible : Visibility.Collapsed,
                    Margin = new Thickness(5, 0, 5, 10),
                };
                // Width and Height are set only when the caller supplies them; otherwise the
                // button sizes to its content.
                if (button.Width.HasValue) bttn.Width = button.Width.Value;
                if (button.Height.HasValue) bttn.Height = button.Height.Value;

                // The handler captures this loop's button and does nothing when OnClick is null.
                bttn.Click += (sender, args) =>
                {
                    button.OnClick?.Invoke();
                };

                // All buttons share the one cell of row 2 across both columns, and only their
                // alignment and margins place them.
                Grid.SetRow(bttn, 2);
                Grid.SetColumn(bttn, 0);
                Grid.SetColumnSpan(bttn, 2);
                grid.Children.Add(bttn);
            }
        }

        // The finished grid becomes the whole content of the dialog.
        Dialog.Content = grid;
    }
}
