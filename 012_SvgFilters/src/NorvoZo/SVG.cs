using System;
using System.IO;
using System.Xml;
using System.Drawing;

using NorvoZo;

namespace NorvoZo
{
    /// <summary>
    /// Encapsulates an embedded SVG instance.
    /// </summary>
    public class SVG
    {
        private SvgFilters.SvgShape m_svgImage;
        bool fill = true;

        /// <summary>
        /// Initializes a new instance of the SVG class.
        /// </summary>
        /// <param name="stream">The source of the SVG.</param>
        public SVG(Stream stream)
        {
            XmlTextReader xmlTextReader = new XmlTextReader(stream);
            // With no resolver, the reader does not fetch external DTDs or entities named in the
            // stream.
            xmlTextReader.XmlResolver = null;
            XmlDocument xmlDocument;
            XmlElement xmlSvg = SvgFilters.SvgHelper.LoadSvgElement(
                xmlTextReader,
                out xmlDocument);

            // When no svg element is loaded, m_svgImage stays null. GetBounds and Paint both
            // dereference it.
            if (xmlSvg != null)
            {
                this.m_svgImage = new SvgFilters.SvgShape(
                    xmlSvg,
                    new ImageProvider.ImageSetting());

                SvgFilters.SvgHelper.Initialize(this.m_svgImage,
                    xmlSvg);
            }
        }

        /// <summary>
        /// Indicates whether the image fits into the passed bounding box.
        /// </summary>
        public bool FitToCanvas
        {
            get { return fill; }
            set { fill = value; }
        }

        /// <summary>
        /// Indicates whether the image processing features are available.
        /// </summary>
        public bool AppliesImageProcessing
        {
            get { return false; }
        }

        /// <summary>
        /// Gets the boundaries of the image as the passed in binding box.
        /// </summary>
        /// <param name="viewPort">The bounding box of the image-</param>
        /// <param name="bounds">Receives the boundaries which describes the image
        /// bounds within the viewport.</param>
        public void GetBounds(ref int[] viewPort, ref int[] bounds)
        {
            // viewPort holds left, top, right, bottom. The bounds array is left untouched if
            // either array has fewer than four entries or the box has no positive width or height.
            if (viewPort != null && viewPort.Length >= 4 &&
                bounds != null && bounds.Length >= 4)
            {
                int x = viewPort[0];
                int y = viewPort[1];
                int width = viewPort[2] - viewPort[0];
                int height = viewPort[3] - viewPort[1];
                if (width > 0 && height > 0)
                {
                    RectangleF newViewPort = new RectangleF(
                        (float)x, (float)y, (float)width, (float)height);

                    RectangleF newBounds = this.GetBounds(newViewPort);

                    // Left and top are rounded to nearest, while right and bottom are rounded up.
                    // For example, left 10.4 and right 30.2 give 10 and 31.
                    bounds[0] = (int)System.Math.Round(newBounds.Left);
                    bounds[1] = (int)System.Math.Round(newBounds.Top);
                    bounds[2] = (int)System.Math.Ceiling(newBounds.Right);
                    bounds[3] = (int)System.Math.Ceiling(newBounds.Bottom);
                }
            }
        }

        /// <summary>
        /// Gets the boundaries of the image as the passed in binding box.
        /// </summary>
        /// <param name="viewPort">The bounding box of the image-</param>
        public RectangleF GetBounds(RectangleF viewPort)
        {
            SizeF newSize = viewPort.Size;

            // Null when the image has no viewBox. It then cannot supply an aspect ratio.
            SizeF? imageSize = this.m_svgImage.ViewBoxRect != null ? this.m_svgImage.ViewBoxRect.Value.Size : (SizeF?)null;

            // An explicit width or height takes priority. Percentages resolve against the viewport
            // with a 16px font size.
            if ((this.m_svgImage.HasWidth == true) || (this.m_svgImage.HasHeight == true))
            {
                float new_width = 0.0f;
                float new_height = 0.0f;

                if (this.m_svgImage.HasWidth == true)
                {
                    SvgFilters.Length width = new SvgFilters.Length(this.m_svgImage.WidthText);
                    new_width = SvgFilters.SvgHelper.ToPixels(width, newSize.Width, 16.0F);
                }

                if (this.m_svgImage.HasHeight == true)
                {
                    SvgFilters.Length height = new SvgFilters.Length(this.m_svgImage.HeightText);
                    new_height = SvgFilters.SvgHelper.ToPixels(height, newSize.Height, 16.0F);
                }

                // A missing width comes from the height and the viewBox aspect. Height 50 with a
                // 200x100 viewBox gives width 100. Without a viewBox, the viewport width is used.
                if (this.m_svgImage.HasWidth == false)
                {
                    if (this.m_svgImage.ViewBoxRect != null)
                    {
                        float factor = new_height / imageSize.Value.Height;
                        new_width = imageSize.Value.Width * factor;
                    }
                    else
                    {
                        new_width = viewPort.Width;
                    }
                }

                if (this.m_svgImage.HasHeight == false)
                {
                    if (imageSize != null)
                    {
                        float factor = new_width / imageSize.Value.Width;
                        new_height = imageSize.Value.Height * factor;
                    }
                    else
                    {
                        new_height = viewPort.Height;
                    }
                }

                // Only explicitly given sizes are scaled here; a derived size keeps its unscaled
                // value. For a 100x100 viewport with width 200 and height 50, the factor is
                // min(0.5, 2) = 0.5, giving 100x25.
                if (this.FitToCanvas == true)
                {
                    float factor1 = viewPort.Width / new_width;
                    float factor2 = viewPort.Height / new_height;
                    float factor = System.Math.Min(factor1, factor2);

                    if (this.m_svgImage.HasWidth == true)
                        new_width *= factor;

                    if (this.m_svgImage.HasHeight == true)
                        new_height *= factor;
                }

                newSize = new SizeF(new_width, new_height);
            }
            else if (imageSize != null)
            {
                float factor1 = this.FitToCanvas ? viewPort.Width / imageSize.Value.Width : 1.0f;
                float factor2 = this.FitToCanvas ? viewPort.Height / imageSize.Value.Height : 1.0f;

                float factor = System.Math.Min(factor1, factor2);
                newSize = new SizeF(
                    imageSize.Value.Width * factor,
                    imageSize.Value.Height * factor);
            }

            PointF pt = new PointF(viewPort.X, viewPort.Y);

            // An axis is centred when fitting, or when its size was derived. Otherwise the image
            // keeps the viewport's left or top edge. A 60-wide image in a 100-wide viewport shifts
            // right by 20.
            pt.X += (this.fill == true || this.m_svgImage.HasWidth == false) ? (viewPort.Width / 2.0f) - (newSize.Width / 2.0f) : 0.0f;
            pt.Y += (this.fill == true || this.m_svgImage.HasHeight == false) ? (viewPort.Height / 2.0f) - (newSize.Height / 2.0f) : 0.0f;
            
            return new RectangleF(pt, newSize);
        }

        /// <summary>
        /// Paints the image onto a passed in canvas.
        /// </summary>
        /// <param name="g">The canvas which receives the image.</param>
        /// <param name="viewPort">The bounding box the image is placed into.</param>
        public void Paint(
            Graphics g, RectangleF viewPort)
        {
            // Layout for this viewport and fill mode runs before any child is rendered.
            m_svgImage.Arrange(viewPort, this.fill);
            m_svgImage.RenderChildren(g, viewPort, true);

            // Background bitmaps are kept only for one paint. They are disposed and their slots
            // nulled once rendering is done.
            for (int i = 0; i < m_svgImage.BitmapCount; i++)
            {
                m_svgImage.Bitmaps[i].Dispose();
                m_svgImage.Bitmaps[i] = null;
            }
        }

        /// <summary>
        /// Paints the image onto a passed in canvas.
        /// </summary>
        /// <param name="hDC">The device context the image is drawn to.</param>
        /// <param name="viewPort">The bounding box the image is placed into.</param>
        public void Paint(IntPtr hDC, ref int[] viewPort)
        {
            // Only the Graphics wrapper is disposed here. The device context remains the caller's.
            Graphics g = Graphics.FromHdc(hDC);
            if (g != null)
            {
                // Pixel units make the integer viewport coordinates map one-to-one onto device
                // pixels.
                g.PageUnit = GraphicsUnit.Pixel;

                this.Paint(g, ref viewPort);

                g.Dispose();
            }
        }

        /// <summary>
        /// viewPort is left, top, right, bottom. Fewer than four entries, or a zero or negative
        /// extent, paints nothing.
        /// </summary>
        private void Paint(Graphics g, ref int[] viewPort)
        {
            if (viewPort != null && viewPort.Length >= 4)
            {
                int x = viewPort[0];
                int y = viewPort[1];
                int width = viewPort[2] - viewPort[0];
                int height = viewPort[3] - viewPort[1];
                if (width > 0 && height > 0)
                {
                    RectangleF newViewPort = new RectangleF(
                        (float)x, (float)y, (float)width, (float)height);

                    this.Paint(g, newViewPort);
                }
            }
        }
    }
}
