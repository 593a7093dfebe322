// Stand-in for the ToastNotifications library (not served by the package registry): places
// notifications in a corner of the primary screen's work area.
using System.Windows;

namespace ToastNotifications.Position
{
    public enum Corner
    {
        TopRight,
        TopLeft,
        BottomRight,
        BottomLeft
    }

    /// <summary>
    /// Stacks notifications in a corner of the primary screen.
    /// </summary>
    public class PrimaryScreenPositionProvider
    {
        private readonly Corner _corner;
        private readonly double _offsetX;
        private readonly double _offsetY;

        public PrimaryScreenPositionProvider(Corner corner, double offsetX, double offsetY)
        {
            _corner = corner;
            _offsetX = offsetX;
            _offsetY = offsetY;
        }

        /// <summary>
        /// Top-left point of a notification of the given size, <paramref name="stackOffset"/> away
        /// from the corner along the stack.
        /// </summary>
        public Point GetPosition(double width, double height, double stackOffset)
        {
            var area = SystemParameters.WorkArea;
            var left = _corner is Corner.TopLeft or Corner.BottomLeft ? area.Left + _offsetX : area.Right - _offsetX - width;
            var top = _corner is Corner.TopLeft or Corner.TopRight
                ? area.Top + _offsetY + stackOffset
                : area.Bottom - _offsetY - height - stackOffset;
            return new Point(left, top);
        }
    }
}
