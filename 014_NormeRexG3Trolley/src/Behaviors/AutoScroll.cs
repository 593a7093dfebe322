/*
 * An attached bool property that keeps a TextBox or RichTextBox scrolled to its newest text.
 * Setting it subscribes a TextChanged handler that jumps to the end after every change, and
 * clearing it removes that handler. Other element types ignore the flag. The handler is always
 * removed before it is re-added, so setting true twice still leaves a single subscription.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace NormeRex.G3.Trolley.Behaviors;

public static class AutoScroll
{
    public static readonly DependencyProperty ToEndProperty =
        DependencyProperty.RegisterAttached(
            "ToEnd",
            typeof(bool),
            typeof(AutoScroll),
            new PropertyMetadata(false, OnToEndChanged));

    public static bool GetToEnd(DependencyObject obj)
    {
        return (bool)obj.GetValue(ToEndProperty);
    }

    public static void SetToEnd(DependencyObject obj, bool value)
    {
        obj.SetValue(ToEndProperty, value);
    }

    private static void OnToEndChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is TextBox textBox)
        {
            // Removing a handler that was never added does nothing, so this always runs before the
            // conditional re-add.
            textBox.TextChanged -= OnTextBoxTextChanged;

            if ((bool)e.NewValue)
            {
                textBox.TextChanged += OnTextBoxTextChanged;
            }

            return;
        }

        if (d is RichTextBox richTextBox)
        {
            richTextBox.TextChanged -= OnRichTextBoxTextChanged;

            if ((bool)e.NewValue)
            {
                richTextBox.TextChanged += OnRichTextBoxTextChanged;
            }
        }
    }

    private static void OnTextBoxTextChanged(object sender, TextChangedEventArgs e)
    {
        if (sender is not TextBox box)
        {
            return;
        }

        // Puts the caret after the last character, so the caret does not pull the view back up
        // when the control is focused.
        box.CaretIndex = box.Text.Length;
        box.ScrollToEnd();
        // A second scroll is queued at Loaded priority, after layout has measured the new text.
        // The immediate call may still see the old extent.
        box.Dispatcher.InvokeAsync(box.ScrollToEnd, DispatcherPriority.Loaded);
    }

    private static void OnRichTextBoxTextChanged(object sender, TextChangedEventArgs e)
    {
        if (sender is not RichTextBox box)
        {
            return;
        }

        box.ScrollToEnd();
        box.Dispatcher.InvokeAsync(box.ScrollToEnd, DispatcherPriority.Loaded);
    }
}
