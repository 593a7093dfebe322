// Stand-in for DevExpress.Xpf.Bars and DevExpress.Xpf.Ribbon (DevExpress is not served on NuGet): the ribbon of
// 002's main window as a WPF tab control with grouped buttons. Only the members that 002 calls.
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.Bars
{
    /// <summary>
    ///     Arguments of <see cref="BarItem.ItemClick"/>.
    /// </summary>
    public class ItemClickEventArgs : RoutedEventArgs
    {
        /// <summary>
        ///     Create the event args for a clicked item.
        /// </summary>
        public ItemClickEventArgs(BarItem item)
        {
            Item = item;
        }

        /// <summary>
        ///     The clicked item.
        /// </summary>
        public BarItem Item { get; }
    }

    /// <summary>
    ///     Handler of <see cref="BarItem.ItemClick"/>.
    /// </summary>
    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    /// <summary>
    ///     A clickable bar item: a WPF button that raises <see cref="ItemClick"/>.
    /// </summary>
    public class BarItem : Button
    {
        /// <summary>
        ///     Raised when the item is clicked.
        /// </summary>
        public event ItemClickEventHandler ItemClick;

        /// <inheritdoc />
        protected override void OnClick()
        {
            base.OnClick();
            ItemClick?.Invoke(this, new ItemClickEventArgs(this));
        }
    }

    /// <summary>
    ///     A bar button.
    /// </summary>
    public class BarButtonItem : BarItem
    {
    }
}

namespace DevExpress.Xpf.Ribbon
{
    /// <summary>
    ///     The ribbon: a WPF tab control of <see cref="RibbonPage"/>s.
    /// </summary>
    public class RibbonControl : TabControl
    {
    }

    /// <summary>
    ///     A ribbon page: a tab of <see cref="RibbonPageGroup"/>s side by side.
    /// </summary>
    [System.Windows.Markup.ContentProperty(nameof(Groups))]
    public class RibbonPage : TabItem
    {
        private readonly StackPanel _groups = new() { Orientation = Orientation.Horizontal };

        /// <summary>
        ///     An empty page.
        /// </summary>
        public RibbonPage()
        {
            Content = _groups;
        }

        /// <summary>
        ///     The page caption.
        /// </summary>
        public object Caption
        {
            get => Header;
            set => Header = value;
        }

        /// <summary>
        ///     The groups of the page.
        /// </summary>
        public UIElementCollection Groups => _groups.Children;
    }

    /// <summary>
    ///     A captioned group of bar items on a ribbon page.
    /// </summary>
    public class RibbonPageGroup : HeaderedItemsControl
    {
        /// <summary>
        ///     The group caption.
        /// </summary>
        public object Caption
        {
            get => Header;
            set => Header = value;
        }
    }
}
