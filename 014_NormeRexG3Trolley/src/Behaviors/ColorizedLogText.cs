/*
 * An attached string property that renders log text into a RichTextBox. Each new value rebuilds
 * the whole FlowDocument as one zero-margin paragraph per line. Each line's colour comes from the
 * severity that LogLineClassifier gives it: a theme brush if one exists, otherwise a frozen brush
 * from a fallback hex, otherwise the default foreground. The raw text is also copied into the
 * automation help text. The view scrolls to the end when the AutoScroll ToEnd flag is set on the
 * same box.
 */
using System;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using NormeRex.G3.Trolley.UI;

namespace NormeRex.G3.Trolley.Behaviors;

public static class ColorizedLogText
{
    public static readonly DependencyProperty LogTextProperty =
        DependencyProperty.RegisterAttached(
            "LogText",
            typeof(string),
            typeof(ColorizedLogText),
            new PropertyMetadata(string.Empty, OnLogTextChanged));

    public static string GetLogText(DependencyObject obj)
    {
        return (string)obj.GetValue(LogTextProperty);
    }

    public static void SetLogText(DependencyObject obj, string value)
    {
        obj.SetValue(LogTextProperty, value);
    }

    private static void OnLogTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not RichTextBox richTextBox)
        {
            return;
        }

        // A null value becomes empty, which yields an empty document with no paragraphs.
        string text = e.NewValue as string ?? string.Empty;
        richTextBox.Document = BuildDocument(text);
        AutomationProperties.SetHelpText(richTextBox, text);

        if (AutoScroll.GetToEnd(richTextBox))
        {
            richTextBox.ScrollToEnd();
        }
    }

    private static FlowDocument BuildDocument(string text)
    {
        var document = new FlowDocument
        {
            FontFamily = new FontFamily("Consolas"),
            PagePadding = new Thickness(4)
        };

        if (string.IsNullOrEmpty(text))
        {
            return document;
        }

        // CRLF is listed first, so "a\r\nb" gives two lines rather than three with an empty one
        // between. None keeps empty entries, so "a\n" gives two paragraphs, the second one blank.
        string[] lines = text.Split(["\r\n", "\r", "\n"], StringSplitOptions.None);
        foreach (string line in lines)
        {
            var run = new Run(line);
            ApplySeverityForeground(run, LogLineClassifier.Classify(line));
            document.Blocks.Add(new Paragraph(run) { Margin = new Thickness(0) });
        }

        return document;
    }

    private static void ApplySeverityForeground(Run run, LogLineSeverity severity)
    {
        string? brushKey = LogLineClassifier.GetThemeBrushKey(severity);
        if (brushKey is not null)
        {
            // A resource reference is looked up dynamically, so the line recolours when the
            // theme's brush changes.
            run.SetResourceReference(TextElement.ForegroundProperty, brushKey);
            return;
        }

        string? fallbackHex = LogLineClassifier.GetFallbackHex(severity);
        if (fallbackHex is null)
        {
            return;
        }

        run.Foreground = CreateFrozenBrush(fallbackHex);
    }

    private static SolidColorBrush CreateFrozenBrush(string hex)
    {
        // The hex must be a string that BrushConverter accepts, such as #RRGGBB.
        var brush = (SolidColorBrush)new BrushConverter().ConvertFromString(hex)!;
        // Freezing makes the brush immutable before it is attached to the run.
        brush.Freeze();
        return brush;
    }
}
