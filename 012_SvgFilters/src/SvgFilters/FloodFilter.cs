/*
 * Fills a rectangle of the given bitmap with one color, drawing into that bitmap in place and
 * returning it. Color and opacity are read once in the constructor, and Render only turns them
 * into a brush and paints the clip region.
 */
using System.Drawing;
using System.Xml;
using NorvoZo;

namespace SvgFilters
{
	/// <summary>
	/// Implements the feFlood filter primitive.
	/// </summary>
	internal class FloodFilter : FilterPrimitive
	{
		/// <summary>Public constructor.</summary>
		internal FloodFilter(XmlElement xel)
			: base(xel)
		{
			m_strName = "feFlood";

			// get color
			string strColor = xel.GetAttribute("flood-color");

			this.m_color = ᜑ.gk(!string.IsNullOrEmpty(strColor) ? strColor : "black");

			string strOpacity = xel.GetAttribute("flood-opacity");

			this.m_dOpacity = !string.IsNullOrEmpty(strOpacity) ? ᜑ.gx(strOpacity) : 1f;
		}

		internal Bitmap Render(Bitmap ci1, RectangleF rectSurface, float dScale)
		{
			RectangleF rectReal = ToClipBounds(rectSurface, dScale);

			using (Graphics g = Graphics.FromImage(ci1))
			{
				// The cast truncates, so opacity 1 gives alpha 255 and opacity 0.5 gives 127.
				int nAlpha = (int)((this.m_dOpacity / 1) * 255);
				Color col1 = Color.FromArgb(nAlpha, m_color.Value);

				g.FillRectangle(new SolidBrush(col1), rectReal);
			}

			return ci1;
		}

		private Color? m_color = null;
		private float m_dOpacity = 1f;
	}
}
