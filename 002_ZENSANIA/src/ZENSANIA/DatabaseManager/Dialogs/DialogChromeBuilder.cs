using System;
using System.Windows;
using System.Windows.Controls;
using Wpf.Ui.Controls;
using Button = Wpf.Ui.Controls.Button;
using Orientation = System.Windows.Controls.Orientation;

namespace ZENSANIA.DatabaseManager.Dialogs;

/// <summary>
/// Builds the shared layout used by code-built dialogs: a title bar, a padded body and a footer
/// button row.
/// </summary>
public static class DialogChromeBuilder
{
    /// <param name="title">
    ///     Window title shown in Wpf.Ui's built-in TitleBar.
    /// </param>
    /// <param name="body">Centre content.</param>
    /// <param name="footer">Right-aligned button row.</param>
    /// <param name="contentRowIsStar">
    ///     True for dialogs that fill the window (log viewer, about). False for small dialogs that
    ///     should size to content.
    /// </param>
    /// <param name="wrapBodyInScrollViewer">
    ///     When true (default), the body is wrapped in a ScrollViewer that keeps its height in
    ///     sync with its own viewport. Set to false if the body already hosts its own internal
    ///     ScrollViewer.
    /// </param>
    public static Grid BuildWindowContent(string title, UIElement body, UIElement footer,
        bool contentRowIsStar = true, bool wrapBodyInScrollViewer = true)
    {
        // Minimize and maximize are hidden, so dialogs only offer close.
        Grid inner = BuildInnerChrome(body, footer, wrapBodyInScrollViewer);
        TitleBar titleBar = new()
        {
            Title = title,
            ShowMinimize = false,
            ShowMaximize = false
        };

        Grid root = new();
        root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        // With Auto, the window sizes to its content. With Star, the body takes all remaining
        // height.
        root.RowDefinitions.Add(new RowDefinition
        {
            Height = contentRowIsStar ? new GridLength(1, GridUnitType.Star) : GridLength.Auto
        });

        Grid.SetRow(titleBar, 0);
        Grid.SetRow(inner, 1);

        root.Children.Add(titleBar);
        root.Children.Add(inner);
        return root;
    }

    /// <summary>
    ///     Returns the padded, scroll-capable inner grid with the footer pinned at the bottom.
    /// </summary>
    public static Grid BuildInnerChrome(UIElement body, UIElement footer, bool wrapBodyInScrollViewer = true)
    {
        Grid inner = new() { Margin = new Thickness(12) };
        // A resource reference rather than a fixed brush, so text follows theme switches at
        // runtime.
        inner.SetResourceReference(Control.ForegroundProperty, "TextFillColorPrimaryBrush");

        // Body row stays proportional so dialogs pinned to a large window expand to fill it; the
        // ScrollViewer (or body itself) just stops sizing past the available space so scrollbars can engage.
        inner.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
        inner.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

        UIElement bodyHost;
        if (wrapBodyInScrollViewer)
        {
            // The ScrollViewer would otherwise measure its content with infinite height, so
            // star-sized rows inside the body could never fill the space. Pinning the container to
            // the viewport height restores that.
            Grid bodyContainer = new();
            ScrollViewer scrollViewer = new()
            {
                Name = "DialogBodyScrollViewer",
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled
            };

            // Loaded copies the height even when it is zero. SizeChanged skips zero, so a
            // collapsed viewer keeps the last real height.
            scrollViewer.Loaded += (_, _) => bodyContainer.Height = scrollViewer.ActualHeight;
            scrollViewer.SizeChanged += (_, _) =>
            {
                if (scrollViewer.ActualHeight > 0)
                    bodyContainer.Height = scrollViewer.ActualHeight;
            };

            bodyContainer.Children.Add(body);
            scrollViewer.Content = bodyContainer;
            bodyHost = scrollViewer;
        }
        else
        {
            bodyHost = body;
        }

        Grid.SetRow(bodyHost, 0);
        Grid.SetRow(footer, 1);

        inner.Children.Add(bodyHost);
        inner.Children.Add(footer);
        return inner;
    }

    /// <summary>
    ///     Right-aligned footer button with Wpf.Ui styling and consistent margins.
    /// </summary>
    public static Button CreateFooterButton(string content, RoutedEventHandler onClick,
        bool isDefault = false, bool isCancel = false, bool isSecondary = false, double marginRight = 8)
    {
        Wpf.Ui.Controls.Button button = new()
        {
            Content = content,
            MinWidth = 80,
            Margin = new Thickness(0, 0, marginRight, 0),
            IsDefault = isDefault,
            IsCancel = isCancel
        };

        if (isSecondary)
            button.Appearance = ControlAppearance.Secondary;

        button.Click += onClick;
        return button;
    }

    /// <summary>
    /// Adapts a parameterless callback. The onClick delegate is not null-checked and throws on
    /// click if null.
    /// </summary>
    public static Button CreateFooterButton(string content, Action onClick,
        bool isDefault = false, bool isCancel = false, bool isSecondary = false, double marginRight = 8)
    {
        return CreateFooterButton(content, (_, _) => onClick(), isDefault, isCancel, isSecondary, marginRight);
    }

    public static StackPanel CreateFooterPanel()
    {
        return new StackPanel
        {
            Orientation = Orientation.Horizontal,
            HorizontalAlignment = HorizontalAlignment.Right
        };
    }
}
