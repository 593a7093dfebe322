// Stand-in for DevExpress.Xpf.LayoutControl (DevExpress is not served on NuGet): the flow layout is a WPF
// ItemsControl that wraps its items. Only the members that 005 calls.
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.LayoutControl
{
    /// <summary>
    ///     Lays out its items in rows (or columns) that wrap.
    /// </summary>
    public class FlowLayoutControl : ItemsControl
    {
        /// <summary>
        ///     The flow direction.
        /// </summary>
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register(nameof(Orientation),
            typeof(Orientation), typeof(FlowLayoutControl),
            new FrameworkPropertyMetadata(Orientation.Vertical, (d, e) => ((FlowLayoutControl)d).SetPanel()));

        /// <summary>
        ///     A wrapping layout, flowing top to bottom.
        /// </summary>
        public FlowLayoutControl()
        {
            SetPanel();
        }

        /// <summary>
        ///     The flow direction.
        /// </summary>
        public Orientation Orientation
        {
            get => (Orientation)GetValue(OrientationProperty);
            set => SetValue(OrientationProperty, value);
        }

        private void SetPanel()
        {
            var panel = new FrameworkElementFactory(typeof(WrapPanel));
            panel.SetValue(WrapPanel.OrientationProperty, Orientation);
            ItemsPanel = new ItemsPanelTemplate(panel);
        }
    }
}
