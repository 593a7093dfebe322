/*
 * WPF search box control that exposes SearchText and Watermark as dependency properties for
 * binding; its visuals come from the XAML that InitializeComponent loads.
 */
using System.Windows;
using System.Windows.Controls;

namespace NormeRex.G3.Trolley.Controls;

public partial class DialogSearchBox : UserControl
{
    /// <summary>
    /// Binds two-way by default, so typed text reaches the bound source without Mode=TwoWay being
    /// set; the default value is an empty string, not null.
    /// </summary>
    public static readonly DependencyProperty SearchTextProperty =
        DependencyProperty.Register(
            nameof(SearchText),
            typeof(string),
            typeof(DialogSearchBox),
            new FrameworkPropertyMetadata(
                string.Empty,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

    public static readonly DependencyProperty WatermarkProperty =
        DependencyProperty.Register(
            nameof(Watermark),
            typeof(string),
            typeof(DialogSearchBox),
            new PropertyMetadata("Search..."));

    public DialogSearchBox()
    {
        InitializeComponent();
    }

    public string SearchText
    {
        get => (string)GetValue(SearchTextProperty);
        set => SetValue(SearchTextProperty, value);
    }

    public string Watermark
    {
        get => (string)GetValue(WatermarkProperty);
        set => SetValue(WatermarkProperty, value);
    }
}
