/*
 * Two attached ICommand properties tied to an element's LostFocus and PreviewKeyDown events. While
 * either property is set, both events are hooked. Losing focus runs the OnLostFocus command.
 * Pressing Enter first pushes a TextBox's or ComboBox's bound Text to its source, then runs the
 * OnEnter command. A command runs with a null parameter, and only when CanExecute(null) is true.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace NormeRex.G3.Trolley.Behaviors;

public static class SubmitCommand
{
    public static readonly DependencyProperty OnLostFocusProperty =
        DependencyProperty.RegisterAttached("OnLostFocus", typeof(ICommand), typeof(SubmitCommand), new PropertyMetadata(null, OnCommandChanged));

    public static readonly DependencyProperty OnEnterProperty =
        DependencyProperty.RegisterAttached("OnEnter", typeof(ICommand), typeof(SubmitCommand), new PropertyMetadata(null, OnCommandChanged));

    public static ICommand? GetOnLostFocus(DependencyObject obj) => (ICommand?)obj.GetValue(OnLostFocusProperty);
    public static void SetOnLostFocus(DependencyObject obj, ICommand? value) => obj.SetValue(OnLostFocusProperty, value);

    public static ICommand? GetOnEnter(DependencyObject obj) => (ICommand?)obj.GetValue(OnEnterProperty);
    public static void SetOnEnter(DependencyObject obj, ICommand? value) => obj.SetValue(OnEnterProperty, value);

    private static void OnCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not UIElement element)
        {
            return;
        }

        // Unhooking first means that changing either property leaves exactly one subscription per
        // event, and clearing both leaves none.
        element.LostFocus -= OnLostFocus;
        element.PreviewKeyDown -= OnPreviewKeyDown;

        if (GetOnLostFocus(element) is not null || GetOnEnter(element) is not null)
        {
            element.LostFocus += OnLostFocus;
            element.PreviewKeyDown += OnPreviewKeyDown;
        }
    }

    private static void OnLostFocus(object sender, RoutedEventArgs e)
    {
        if (sender is DependencyObject dependencyObject)
        {
            // Execute ignores a null command, so an element with only OnEnter set passes through
            // here harmlessly.
            Execute(GetOnLostFocus(dependencyObject));
        }
    }

    private static void OnPreviewKeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key != Key.Enter)
        {
            return;
        }

        if (sender is TextBox textBox)
        {
            // The Text binding normally updates on lost focus, so this write makes sure the
            // command sees what was just typed.
            textBox.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
        }

        if (sender is ComboBox comboBox)
        {
            comboBox.GetBindingExpression(ComboBox.TextProperty)?.UpdateSource();
        }

        if (sender is DependencyObject dependencyObject)
        {
            Execute(GetOnEnter(dependencyObject));
        }

        // Enter is marked handled even when no OnEnter command is set, so the key never reaches
        // the element's own handling.
        e.Handled = true;
    }

    private static void Execute(ICommand? command)
    {
        if (command is not null && command.CanExecute(null))
        {
            command.Execute(null);
        }
    }
}
