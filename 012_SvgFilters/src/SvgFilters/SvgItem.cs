/*
 * Base SVG item: an overridable Clone that returns null by default, and an int background index
 * starting at -1.
 */
namespace SvgFilters
{
    internal class SvgItem
    {
        internal virtual SvgItem Clone()
        {
            return null;
        }

        internal int BackgroundIndex
        {
            get { return backgroundIndex; }
            set { backgroundIndex = value; }
        }
        protected int backgroundIndex = -1;
    }
}
