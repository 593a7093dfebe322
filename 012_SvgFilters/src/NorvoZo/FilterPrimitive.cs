/*
 * Base for SVG filter primitives. The XmlElement constructor reads the shared x, y, width, height,
 * in and result attributes, and uses 0%, 0%, 100% and 100% for any missing position or size value.
 * Subclasses build on this stored state. ToClipBounds later turns the stored position and size
 * into a pixel rectangle relative to the filtered path's bounds, using SvgHelper.ToPixels with a
 * font size.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using System.Drawing;
using System.Drawing.Drawing2D;

using NorvoZo;

namespace NorvoZo
{
    internal abstract class FilterPrimitive
    {
        protected SvgFilters.Dimension m_crX, m_crY;
        protected SvgFilters.Length m_lngWidth, m_lngHeight;

        private string m_strResult;
        protected string m_strName;
        /// <summary>
        /// Starts as an empty string so In is never null, while the result name stays null when its
        /// attribute is absent.
        /// </summary>
        private string m_strIn = "";

        internal FilterPrimitive()
        {
        }

        internal FilterPrimitive(XmlElement node)
        {
            string x = node.GetAttribute("x");
            string y = node.GetAttribute("y");
            string width = node.GetAttribute("width");
            string height = node.GetAttribute("height");
            // GetAttribute returns an empty string for a missing attribute, so the IsNullOrEmpty
            // checks below treat absent and empty attributes the same way.
            string g_in = node.GetAttribute("in");
            if (!String.IsNullOrEmpty(g_in))
                this.m_strIn = g_in;

            string strResult = node.GetAttribute("result");
            if (!String.IsNullOrEmpty(strResult))
                this.m_strResult = strResult;

            this.m_crX = String.IsNullOrEmpty(x) ? new SvgFilters.Dimension(0, SvgFilters.Length.LengthUnit.Percent) : new SvgFilters.Dimension(x);
            this.m_crY = String.IsNullOrEmpty(y) ? new SvgFilters.Dimension(0, SvgFilters.Length.LengthUnit.Percent) : new SvgFilters.Dimension(y);
            this.m_lngWidth = String.IsNullOrEmpty(width) ? new SvgFilters.Length(100, SvgFilters.Length.LengthUnit.Percent) : new SvgFilters.Length(width);
            this.m_lngHeight = String.IsNullOrEmpty(height) ? new SvgFilters.Length(100, SvgFilters.Length.LengthUnit.Percent) : new SvgFilters.Length(height);
        }

        internal string Name
        {
            get { return this.m_strName; }
        }

        internal string In
        {
            get { return this.m_strIn; }
        }

        internal string Result
        {
            get { return this.m_strResult; }
        }

        /// <summary>
        /// A percentage x or y is an offset inside the bounds, so the bounds origin is added to it;
        /// any other unit is used as it stands. Width and height are resolved against the bounds
        /// width and height.
        /// </summary>
        internal RectangleF ToClipBounds(RectangleF filterPathBounds, float fontSize)
        {
            // get clip bounds
            float clipX = (m_crX.Length.Unit == SvgFilters.Length.LengthUnit.Percent ? filterPathBounds.X : 0) + SvgFilters.SvgHelper.ToPixels(m_crX, filterPathBounds.Width, fontSize);
            float clipY = (m_crY.Length.Unit == SvgFilters.Length.LengthUnit.Percent ? filterPathBounds.Y : 0) + SvgFilters.SvgHelper.ToPixels(m_crY, filterPathBounds.Height, fontSize);

            float clipWidth = SvgFilters.SvgHelper.ToPixels(m_lngWidth, filterPathBounds.Width, fontSize);
            float clipHeight = SvgFilters.SvgHelper.ToPixels(m_lngHeight, filterPathBounds.Height, fontSize);

            // return the clip rectangle
            return new RectangleF(clipX, clipY, clipWidth, clipHeight);
        }
    }
}
