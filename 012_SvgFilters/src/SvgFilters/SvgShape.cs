/*
 * Holds the sizing state of one SVG element and draws its child render containers onto a GDI+
 * Graphics. Two constructors read the width, height and viewBox attributes and then call Arrange,
 * which derives viewBox, bounds and the FitTransform that maps one onto the other. The third
 * constructor centres the bounds on a point, scaled by the device DPI. RenderChildren clones each
 * element and sends fill targets to RenderElement and group containers to RenderMask. RenderFilter
 * runs a filter's primitives over an offscreen bitmap, passing each result to the next through a
 * name-keyed dictionary. The bitmaps array holds per-index background images shared by these
 * paths, and a BackgroundIndex of -1 means no slot.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.Xml;
using NorvoZo;
using NorvoZo.ImageProvider;

namespace SvgFilters
{
    internal class SvgShape
    {
        #region " Fields "

        private Graphics graphics;
        /// <summary>
        /// Stays null when the element has no width, height or viewBox attribute, and FitTransform
        /// then receives null. The ViewBox property reports that case as RectangleF.Empty.
        /// </summary>
        private RectangleF? viewBox = null;
        private RectangleF bounds;
        /// <summary>
        /// Maps the viewBox, or the parsed viewBoxRect when present, onto bounds. RenderElement
        /// uses it for scaling and path placement, and RenderFilter reads its Source and Target
        /// rectangles.
        /// </summary>
        private FitTransform fitTransform;

        private Dictionary<string, IDefinition> definitions = new Dictionary<string, IDefinition>();
        private List<RenderContainer> elements = new List<RenderContainer>();
        private ImageSetting imageSetting = null;

        private int bitmapCount = 0;
        private string widthText;
        private string heightText;
        private bool hasWidth;
        private bool hasHeight;
        private bool isRoot;
        /// <summary>
        /// Starts empty. Any container whose BackgroundIndex is not -1 indexes into it directly, so
        /// BitmapCount must already cover that index before rendering.
        /// </summary>
        private Bitmap[] bitmaps = new Bitmap[0];
        /// <summary>
        /// The viewBox attribute as parsed, origin included, whereas viewBox keeps only a size
        /// placed at 0,0.
        /// </summary>
        private RectangleF? viewBoxRect = null;
        /// <summary>
        /// Overwritten by every RenderElement call, so Scale reports the value for the element
        /// drawn last.
        /// </summary>
        private float scale = 1;

        #endregion

        #region " Constructors "

        /// <summary>
        /// Arrange receives an empty rectangle and true, so any width or height is measured against
        /// a zero-size rectangle, and the fit uses Far/Lower alignment.
        /// </summary>
        internal SvgShape(XmlElement node, ImageSetting settings)
        {
            this.ReadAttributes(node, settings);
            this.Arrange(new RectangleF(), true);
        }

        /// <summary>
        /// Only the pair Far and Lower reaches Arrange as true. Every other pair takes the
        /// width/height branch and Center/Middle alignment, because Arrange does not forward the
        /// given values.
        /// </summary>
        internal SvgShape(XmlElement element, RectangleF rectangle, 
            HorizontalAlignment meetOrSlice, VerticalAlignment align, ImageSetting settings)
        {
            this.ReadAttributes(element, settings);
            this.Arrange(rectangle, meetOrSlice == HorizontalAlignment.Far && align == VerticalAlignment.Lower);
        }

        /// <summary>
        /// ReadAttributes is not called here, so widthText, heightText, both flags, viewBoxRect and
        /// imageSetting keep their defaults, and ImageSetting returns null.
        /// </summary>
        internal SvgShape(Graphics g, XmlElement element, 
            float scaleFactor, PointF location, 
            HorizontalAlignment meetOrSlice, VerticalAlignment align)
        {
            this.graphics = g;

            string w = element.GetAttribute("width");
            string h = element.GetAttribute("height");

            // Both attributes must be present. A single one falls through to the viewBox branch,
            // which only checks the "viewBox" spelling.
            if (!string.IsNullOrEmpty(w) && !string.IsNullOrEmpty(h))
            {
                Length length = new Length(w);
                // Lengths resolve against the current clip bounds, and the third argument sits in
                // the slot that RenderFilter fills with a container's FontSize.
                float width = ValueParser.ToPixels(length, g.ClipBounds.Width, 16);

                Length length2 = new Length(h);
                float height = ValueParser.ToPixels(length2, g.ClipBounds.Height, 16);

                this.viewBox = new RectangleF(0, 0, width, height);
                
            }
            else
            {
                string viewBox = element.GetAttribute("viewBox");
                if (!string.IsNullOrEmpty(viewBox))
                {
                    RectangleF rect = ValueParser.ParseViewBox(viewBox);
                    // Only the size is kept, and the origin of the parsed viewBox is dropped.
                    this.viewBox = new RectangleF(0, 0, rect.Width, rect.Height);
                }
                else
                {
                    this.viewBox = RectangleF.Empty;
                }
            }

            if (this.viewBox != null)
            {
                // 96 DPI counts as unscaled. For example, DpiX 144 and scaleFactor 2 give scaleX
                // 3, so a 100x50 viewBox becomes 300x150, and location (200,100) yields bounds
                // (50, 25, 300, 150).
                float scaleX = (g.DpiX / 96) * scaleFactor;
                float scaleY = (g.DpiY / 96) * scaleFactor;

                float width = this.viewBox.Value.Width * scaleX;
                float height = this.viewBox.Value.Height * scaleY;

                float x = location.X - (width / 2);
                float y = location.Y - (height / 2);

                this.bounds = new RectangleF(x, y, width, height);
            }
            // Unlike Arrange, this constructor passes the caller's alignment values straight
            // through.
            this.fitTransform = new FitTransform(this.viewBox, this.bounds, meetOrSlice, align);
        }

        #endregion

        #region " Properties "

        /// <summary>
        /// The live list is returned, so elements added through it are the ones RenderChildren
        /// draws.
        /// </summary>
        internal List<RenderContainer> Elements
        {
            get { return this.elements; }
        }

        internal RectangleF Bounds
        {
            get { return this.bounds; }
        }

        internal RectangleF ViewBox
        {
            get { return this.viewBox != null ? this.viewBox.Value : RectangleF.Empty; }
        }

        internal Graphics Graphics
        {
            get { return this.graphics; }
            set { this.graphics = value; }
        }

        internal Dictionary<string, IDefinition> Definitions
        {
            get { return this.definitions; }
        }

        internal NorvoZo.ImageProvider.ImageSetting ImageSetting
        {
            get { return this.imageSetting; }
        }

        internal RectangleF? ViewBoxRect
        {
            get { return this.viewBoxRect; }
        }

        internal float Scale
        {
            get { return this.scale; }
        }

        /// <summary>
        /// The values are read from the fit transform's Offset, not from the viewBox field.
        /// </summary>
        internal float[] ViewBoxValues
        {
            get { return this.fitTransform.Offset; }
        }

        internal string WidthText
        {
            get { return this.widthText; }
        }

        internal string HeightText
        {
            get { return this.heightText; }
        }

        internal bool HasWidth
        {
            get { return this.hasWidth; }
        }

        internal bool HasHeight
        {
            get { return this.hasHeight; }
        }

        internal Bitmap[] Bitmaps
        {
            get { return this.bitmaps; }
        }

        internal int BitmapCount
        {
            get { return this.bitmapCount; }
            set
            {
                // The assignment inside the comparison tests the old count against the new one.
                // Setting 3 when the count is already 3 keeps the array, while setting 4 replaces
                // it with four null slots and drops any earlier bitmaps.
                if (this.bitmapCount != (this.bitmapCount = value))
                {
                    this.bitmaps = new Bitmap[this.bitmapCount];
                }
            }
        }

        internal bool IsRoot
        {
            get { return this.isRoot; }
            set { this.isRoot = value; }
        }
        #endregion

        /// <summary>
        /// Each flag is true when its attribute text is non-empty. The viewBox is parsed only when
        /// one of the two spellings is present.
        /// </summary>
        private void ReadAttributes(XmlElement node, ImageSetting settings)
        {
            this.widthText = node.GetAttribute("width");
            this.heightText = node.GetAttribute("height");
            
            this.hasWidth = !string.IsNullOrEmpty(this.widthText);
            this.hasHeight = !string.IsNullOrEmpty(this.heightText);

            var viewBoxRaw = node.GetAttribute("viewBox");

            // The inner assignment reads the lowercase "viewbox" only when "viewBox" is empty, so
            // the camel-case spelling wins when both exist.
            if (!string.IsNullOrEmpty(viewBoxRaw) || !string.IsNullOrEmpty(viewBoxRaw = node.GetAttribute("viewbox")))
            {
                this.viewBoxRect = ValueParser.ParseViewBox(viewBoxRaw);
            }

            // Arrange relies on this value in its width/height branch to read ScaleFactor.
            this.imageSetting = settings;
        }

        /// <summary>
        /// The rectangle passed in becomes bounds, unless the width/height branch below rebuilds
        /// bounds from the measured size.
        /// </summary>
        internal void Arrange(RectangleF rect, bool attrWasTrue)
        {
            this.bounds = rect;

            if (!attrWasTrue && (this.hasWidth || this.hasHeight))
            {
                // If MeasureSize returns (0, 0, 200, 100) and ScaleFactor is 1.5, bounds become
                // (0, 0, 300, 150). The rect argument only serves as the reference for measuring.
                this.viewBox = this.MeasureSize(this.widthText, this.heightText, this.bounds);

                this.bounds = new RectangleF(
                        this.viewBox.Value.X * this.imageSetting.ScaleFactor,
                        this.viewBox.Value.Y * this.imageSetting.ScaleFactor,
                        this.viewBox.Value.Width * this.imageSetting.ScaleFactor,
                        this.viewBox.Value.Height * this.imageSetting.ScaleFactor);
            }
            else
            {
                // Here a parsed viewBox takes priority over width and height, and its origin still
                // reaches FitTransform below through viewBoxRect.
                if (this.viewBoxRect != null)
                {
                    this.viewBox = new RectangleF(
                        0, 0,
                        this.viewBoxRect.Value.Width, this.viewBoxRect.Value.Height);
                }
                else if (this.hasWidth || this.hasHeight)
                { 
                    // This branch only runs when width or height is present, so the result is the
                    // MeasureSize value against the current bounds.
                    this.viewBox = this.hasWidth || this.hasHeight 
                        ? this.viewBox = this.MeasureSize(this.widthText, this.heightText, this.bounds)
                        : RectangleF.Empty;
                }
            }

            HorizontalAlignment meetOrSlice;
            VerticalAlignment align;

            // The alignment depends solely on attrWasTrue: Far/Lower when true, Center/Middle
            // otherwise.
            if (attrWasTrue)
            {
                meetOrSlice = HorizontalAlignment.Far;
                align = VerticalAlignment.Lower;
            }
            else
            {
                meetOrSlice = HorizontalAlignment.Center;
                align = VerticalAlignment.Middle;
            }

            this.fitTransform = new FitTransform(
            this.viewBoxRect != null ? this.viewBoxRect : this.viewBox,
            this.bounds, meetOrSlice, align);
        }

        /// <summary>
        /// A missing dimension falls back to the reference rectangle's own. With only a width and a
        /// reference of (0, 0, 400, 300), the height is 300 and the width comes from ToPixels
        /// against 400. The result always sits at origin 0,0.
        /// </summary>
        private RectangleF MeasureSize(string sWidth, string sHeight, RectangleF rect)
        {
            // Each flag is true when its text is non-empty.
            bool bWidthIsNull = !string.IsNullOrEmpty(sWidth);
            bool bHeightIsNull = !string.IsNullOrEmpty(sHeight);

            float width, height;

            if (bWidthIsNull)
            {
                Length orgWidth = new Length(sWidth);
                width = ValueParser.ToPixels(orgWidth, rect.Width, 16);
            }
            else
            {
                width = rect.Width;
            }

            if (bHeightIsNull)
            {
                Length orgHeight = new Length(sHeight);
                height = ValueParser.ToPixels(orgHeight, rect.Height, 16);
            }
            else
            {
                height = rect.Height;
            }

            return new RectangleF(0, 0, width, height);
        }

        /// <summary>
        /// The graphics' PixelOffsetMode and SmoothingMode are switched to Half and HighQuality for
        /// the drawing and then restored to the captured values. Containers that are neither
        /// FillTarget nor GroupContainer are skipped.
        /// </summary>
        internal void RenderChildren(Graphics g, RectangleF rect, bool isInner)
        {
            PixelOffsetMode pixelOffsetMode = g.PixelOffsetMode;
            SmoothingMode smoothingMode = g.SmoothingMode;
            g.PixelOffsetMode = PixelOffsetMode.Half;
            g.SmoothingMode = SmoothingMode.HighQuality;

            // RenderElement flattens and transforms paths in place, so only clones are drawn,
            // which keeps the stored elements unchanged between calls.
            RenderContainer[] renderContainerClones = new RenderContainer[ this.elements.Count ];

            for (int i = 0; i < renderContainerClones.Length; i++)
            {
                renderContainerClones[i] = this.elements[i].Clone();
            }

            foreach (RenderContainer container in renderContainerClones)
            {
                if (container is FillTarget) 
                {
                    // A fill target is drawn twice: first into its background slot, where
                    // RenderToBackground makes another clone, then onto g. Each pass therefore
                    // starts from untransformed geometry.
                    this.RenderToBackground(container, rect);

                    PointF offset;
                    this.RenderElement(container as FillTarget, g, rect, false, out offset);
                }
                else if(container is GroupContainer)
                {
                    this.RenderMask(container as GroupContainer, g, rect);                    
                }
            }
            
            g.PixelOffsetMode = pixelOffsetMode;
            g.SmoothingMode = smoothingMode;
        }

        /// <summary>
        /// An index of -1 returns null and draws nothing. Otherwise the slot bitmap is created on
        /// first use with the source bitmap's size, and the rect region is copied to the same
        /// coordinates with the given attributes applied.
        /// </summary>
        private Bitmap DrawToBackground(int index, Bitmap bitmap, RectangleF rect, ImageAttributes imageAttributes)
        {
            Bitmap renderBitmap = null;

            if (index != -1)
            {
                renderBitmap = this.bitmaps[index];

                if (renderBitmap == null)
                {
                    renderBitmap = new Bitmap(bitmap.Width, bitmap.Height);
                    this.bitmaps[index] = renderBitmap;
                }

                using (Graphics backgroundGraphics = Graphics.FromImage(renderBitmap))
                {
                    backgroundGraphics.DrawImage(
                        bitmap, Rectangle.Round(rect),
                        rect.X, rect.Y, rect.Width, rect.Height,
                        GraphicsUnit.Pixel, imageAttributes);
                }
            }

            return renderBitmap;
        }

        /// <summary>
        /// The slot bitmap is created on first use with rect's size truncated to int, so 300.7 x
        /// 150.2 gives 300 x 150. It receives a fresh clone of the container.
        /// </summary>
        private void RenderToBackground(RenderContainer container, RectangleF rect)
        {
            if (container.BackgroundIndex != -1)
            {
                Bitmap renderBitmap = this.bitmaps[container.BackgroundIndex];

                if (renderBitmap == null)
                {
                    renderBitmap = new Bitmap((int)rect.Width, (int)rect.Height);
                    this.bitmaps[container.BackgroundIndex] = renderBitmap;
                }

                using (Graphics backgroundGraphics = Graphics.FromImage(renderBitmap))
                {
                    PointF offset;
                    this.RenderElement(container.Clone() as FillTarget,
                        backgroundGraphics, rect, false,
                        out offset);
                }
            }
        }

        /// <summary>
        /// The group's children are rendered into an offscreen bitmap, which is drawn onto g with
        /// its alpha scaled by the group's opacity. The same faded image is then copied into the
        /// group's background slot.
        /// </summary>
        private void RenderMask(GroupContainer maskRenderContainer, Graphics g, RectangleF rect)
        {
            // maskRect drops rect's origin, so the offscreen image is composited at g's 0,0 while
            // the children are still laid out against rect.
            RectangleF maskRect = new RectangleF(
                0, 0,
                rect.Width, rect.Height);

            PointF offset;

            // The sizes are truncated to int, and a rect narrower or shorter than one pixel yields
            // a zero dimension, for which the Bitmap constructor throws ArgumentException.
            using (Bitmap maskBitmap = new Bitmap((int)rect.Width, (int)rect.Height))
            {
                using (Graphics maskGraphics = Graphics.FromImage(maskBitmap))
                {
                    foreach (var renderContainer in maskRenderContainer.Children)
                    {
                        this.RenderElement(renderContainer,
                            maskGraphics, rect, false, out offset);
                    }
                }

                ColorMatrix matrix;
                ImageAttributes attributes;

                float alpha = 1;
                string attr = maskRenderContainer.Opacity;

                // An empty attribute keeps 1. A failed TryParse sets alpha to 0, so the reset is
                // needed to keep unparseable text opaque. For example, "0.5" gives 0.5, while
                // "0,5" and "abc" give 1 under invariant culture.
                if (!string.IsNullOrEmpty(attr) && !float.TryParse(attr, NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out alpha))
                {
                    alpha = 1;
                }

                // This is the identity matrix except for the alpha diagonal, so colours are kept
                // and each pixel's alpha is multiplied. For example, alpha 200 with 0.5 becomes
                // 100.
                matrix = new ColorMatrix(
                    new float[][]{
                        new float[]{1, 0, 0, 0, 0}, 
                        new float[]{0, 1, 0, 0, 0}, 
                        new float[]{0, 0, 1, 0, 0}, 
                        new float[]{0, 0, 0, alpha, 0}, 
                        new float[]{0, 0, 0, 0, 1}}
                );
                attributes = new ImageAttributes();
                attributes.SetColorMatrix(matrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);

                g.DrawImage(maskBitmap, Rectangle.Round(maskRect),
                                maskRect.X, maskRect.Y, maskRect.Width, maskRect.Height,
                                GraphicsUnit.Pixel, attributes);

                // The background slot receives the same opacity-scaled image that was drawn onto
                // g.
                this.DrawToBackground((maskRenderContainer as RenderContainer).BackgroundIndex,
                    maskBitmap, maskRect, attributes);
            }
        }

        /// <summary>
        /// Children are rendered into a bitmap sized to the filter region while the union of their
        /// drawn bounds is gathered. The primitive subregion is computed, the opacity is applied,
        /// and the primitives run in order, each output becoming the default input of the next. The
        /// last output is drawn onto g within the subregion.
        /// </summary>
        private void RenderFilter(GroupContainer filterRenderContainer, FilterDefinition filter, RectangleF filterRegion, Graphics g)
        {
            // The keys are the reserved input names and each primitive's result name, so later
            // primitives can read earlier outputs.
            Dictionary<string, Bitmap> filterPrimitiveResults = new Dictionary<string, Bitmap>();

            // The rendered children end up in this bitmap, which is registered as "SourceGraphic".
            Bitmap sourceGraphicAlpha = new Bitmap((int)filterRegion.Width, (int)filterRegion.Height);

            filterPrimitiveResults.Add("SourceGraphic", sourceGraphicAlpha);

            // An X and Y of float.MaxValue mark that no child bounds have been merged yet. With no
            // children, the rectangle keeps this sentinel and zero size.
            RectangleF outputRect = new RectangleF(
                float.MaxValue, float.MaxValue,
                0, 0);

            // Each child overwrites this value, so the lighting primitives receive the offset of
            // the last child rendered.
            PointF offset = PointF.Empty;

            using (Graphics backgroundGraphics = Graphics.FromImage(sourceGraphicAlpha))
            {
                foreach (var renderContainer in filterRenderContainer.Children)
                {
                    var currentRect = this.RenderElement(renderContainer,
                        backgroundGraphics, filterRegion, true, out offset);

                    // On the first child the sentinel selects its own edges. For example, a first
                    // child at (10, 20, 30, 40) gives X 10, Y 20, W 30, H 40. A second at (5, 50,
                    // 10, 10) then gives X 5, Y 20, W 35, H 40.
                    float right = outputRect.X == float.MaxValue ? currentRect.Right : Math.Max(currentRect.Right, outputRect.Right);
                    float bottom = outputRect.Y == float.MaxValue ? currentRect.Bottom : Math.Max(currentRect.Bottom, outputRect.Bottom);
                    outputRect.X = Math.Min(currentRect.Left, outputRect.Left);
                    outputRect.Y = Math.Min(currentRect.Top, outputRect.Top);
                    // Width and height are measured from the X and Y that were just updated to the
                    // furthest right and bottom edges seen so far, so those edges only grow.
                    outputRect.Width = right - outputRect.X;
                    outputRect.Height = bottom - outputRect.Y;
                }
            }

            RectangleF primitiveSubregion = RectangleF.Empty;

            // filter primitive subregion
            float poiX = filterRegion.Width;
            float poiY = filterRegion.Height;
            float scalePOI = poiX / this.fitTransform.Target.Width;
            float scalePOI2 = poiY / this.fitTransform.Target.Height;
            // For a 200x100 region and a 100x100 fit target, the ratios are 2 and 1, so scale,
            // which the blur receives, is 2, and filterScale is 1 when the filter is not in user
            // space.
            float scale = Math.Max(scalePOI, scalePOI2);

            var filterScale = filter.IsUserSpace ? 1 : Math.Min(scalePOI, scalePOI2);

            float origX, origY;

            if (!filter.IsUserSpace)
            {
                // The source X and half the source width, both divided by filterScale, minus half
                // the target width. With source X 0, source width 100, target width 100 and
                // filterScale 1, this gives 0.
                origX = this.fitTransform.Source.X / filterScale + this.fitTransform.Source.Width / 2 / filterScale - this.fitTransform.Target.Width / 2;
            }
            else
            {
                origX = 1;
            }

            if (!filter.IsUserSpace)
            {
                origY = this.fitTransform.Source.Y / filterScale + this.fitTransform.Source.Height / 2 / filterScale - this.fitTransform.Target.Height / 2;
            }
            else
            {
                origY = 1;
            }

            // x
            if (filter.IsUserSpace)
            {
                Dimension x = filter.X;
                Length len = x.Length;
                // In user space, a percentage X is offset from the merged child bounds' X, and
                // other units are taken as absolute. Both resolve against the merged width.
                primitiveSubregion.X = (len.Unit == Length.LengthUnit.Percent ? outputRect.X : 0) + ValueParser.ToPixels(filter.X, outputRect.Width, filterRenderContainer.FontSize);
            }
            else
            {
                // Outside user space, X resolves against the region width, is shifted by origX,
                // and the sum is scaled by filterScale. Y follows the same pattern below.
                primitiveSubregion.X = (ValueParser.ToPixels(filter.X, poiX, filterRenderContainer.FontSize) + origX) * filterScale;
            }

            // y
            if (filter.IsUserSpace)
            {
                Dimension x = filter.Y;
                Length len = x.Length;
                primitiveSubregion.Y = (len.Unit == Length.LengthUnit.Percent ? outputRect.Y : 0) + ValueParser.ToPixels(filter.Y, outputRect.Height, filterRenderContainer.FontSize);
            }
            else
            {
                primitiveSubregion.Y = (ValueParser.ToPixels(filter.Y, poiY, filterRenderContainer.FontSize) + origY) * filterScale;
            }

            // Width
            if (filter.IsUserSpace)
            {
                // In user space, the size resolves against the merged child bounds, and outside it
                // against the filter region times filterScale.
                primitiveSubregion.Width = ValueParser.ToPixels(filter.Width, outputRect.Width, filterRenderContainer.FontSize);
            }
            else
            {
                primitiveSubregion.Width = ValueParser.ToPixels(filter.Width, poiX, filterRenderContainer.FontSize) * filterScale;
            }

            // Height
            if (filter.IsUserSpace)
            {
                primitiveSubregion.Height = ValueParser.ToPixels(filter.Height, outputRect.Height, filterRenderContainer.FontSize);
            }
            else
            {
                primitiveSubregion.Height = ValueParser.ToPixels(filter.Height, poiY, filterRenderContainer.FontSize) * filterScale;
            }

            // The opacity is parsed with the same rule as in RenderMask. The fade below only runs
            // when the value is under 1.
            float sat = 1;
            if (!string.IsNullOrEmpty(filterRenderContainer.Opacity) && 
                !float.TryParse(filterRenderContainer.Opacity, NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out sat)) 
            {
                sat = 1;
            }

            if (sat < 1)
            {
                ColorMatrix matrix;
                ImageAttributes attributes;

                matrix = new ColorMatrix(
                    new float[][]{
                        new float[]{1, 0, 0, 0, 0}, 
                        new float[]{0, 1, 0, 0, 0}, 
                        new float[]{0, 0, 1, 0, 0}, 
                        new float[]{0, 0, 0, sat, 0}, 
                        new float[]{0, 0, 0, 0, 1}}
                );
                attributes = new ImageAttributes();
                attributes.SetColorMatrix(matrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);

                // The copy serves as the read source while the original is overwritten. SourceCopy
                // makes the faded pixels replace the old ones instead of blending over them, which
                // would leave the alpha barely reduced.
                using (Bitmap sourceCopy = new Bitmap(sourceGraphicAlpha))
                using (Graphics backgroundGraphics = Graphics.FromImage(sourceGraphicAlpha))
                {
                    backgroundGraphics.CompositingMode = CompositingMode.SourceCopy;
                    Rectangle bitmapRect = new Rectangle(0, 0, sourceGraphicAlpha.Width, sourceGraphicAlpha.Height);
                    backgroundGraphics.DrawImage(sourceCopy, bitmapRect,
                                bitmapRect.X, bitmapRect.Y, bitmapRect.Width, bitmapRect.Height,
                                GraphicsUnit.Pixel, attributes);
                }
            }

            // A separate copy serves as the running input, so a primitive with no named input
            // starts from the possibly faded source image.
            Bitmap input = new Bitmap(sourceGraphicAlpha);

            // "BackgroundImage" is only registered when the group has a slot. The slot is created
            // on first use with the filter region's size.
            if ((filterRenderContainer as RenderContainer).BackgroundIndex != -1)
            {
                Bitmap backgroundBitmap = this.bitmaps[(filterRenderContainer as RenderContainer).BackgroundIndex];

                if (backgroundBitmap == null)
                {
                    backgroundBitmap = new Bitmap((int)filterRegion.Width, (int)filterRegion.Height);
                    this.bitmaps[(filterRenderContainer as RenderContainer).BackgroundIndex] = backgroundBitmap;
                }

                filterPrimitiveResults.Add("BackgroundImage", backgroundBitmap);
            }
            
            foreach (FilterPrimitive current in filter.Primitives)
            {
                // GetInput returns null for an empty name or an unknown result name, and each case
                // then falls back to the running input.
                Bitmap input2 = this.GetInput(current.In, filterPrimitiveResults, g);
                Bitmap result = null;

                switch (current.Name)
                {
                    case "feBlend":
                        Bitmap input3 = this.GetInput((current as BlendFilter).SecondInputName,
                            filterPrimitiveResults, g);

                        // The second input may be null when its name is missing or not yet stored.
                        result = (current as BlendFilter).Render(
                            input2 == null ? input : input2,
                            input3, primitiveSubregion, filterRenderContainer.FontSize);
                        break;
                    case "feGaussianBlur":
                        // The flag is true only when the named input is one of the alpha sources.
                        result = (current as GaussianBlurFilter).Render(
                            input2 == null ? input : input2,
                            scale, primitiveSubregion,
                            current.In == "SourceAlpha" || current.In == "BackgroundAlpha");
                        break;
                    case "feOffset":
                        // Only the image is passed, without the subregion or font size.
                        result = (current as OffsetFilter).ShiftImage(
                            input2 == null ? input : input2);
                        break;
                    case "feDiffuseLighting":
                    case "feSpecularLighting":
                        // Both lighting names go to SpecularLightingFilter's Render, along with
                        // the offset captured from the last child.
                        result = (current as SpecularLightingFilter).Render(
                            input2 == null ? input : input2,
                            primitiveSubregion, offset,
                            filterRenderContainer.FontSize);
                        break;
                    case "feComposite":
                        var input4 = this.GetInput((current as CompositeFilter).SecondInputName,
                          filterPrimitiveResults, g);

                        result = (current as CompositeFilter).Render(
                            input2 == null ? input : input2,
                            input4, primitiveSubregion, filterRenderContainer.FontSize);
                        break;
                    case "feMerge":
                        // Merge reads the whole result dictionary itself, so input2 and the
                        // running input are not passed.
                        result = (current as MergeFilter).Render(filterPrimitiveResults, primitiveSubregion, filterRenderContainer.FontSize);
                        break;

                    case "feFlood":
                        result = (current as FloodFilter).Render(
                            input2 == null ? input : input2,
                            primitiveSubregion, filterRenderContainer.FontSize);
                        break;

                    case "feTurbulence":
                        result = (current as TurbulenceFilter).Render(
                            input2 == null ? input : input2,
                            primitiveSubregion, filterRenderContainer.FontSize);
                        break;

                    case "feColorMatrix":
                        result = (current as ColorMatrixFilter).Render(
                            input2 == null ? input : input2,
                            primitiveSubregion, filterRenderContainer.FontSize);
                        break;

                    case "feConvolveMatrix":
                        result = (current as ConvolveMatrixFilter).Render(
                            input2 == null ? input : input2,
                            primitiveSubregion, filterRenderContainer.FontSize);
                        break;

                    default:
                        // Unrecognised names skip the rest of the loop body, so the running input
                        // and the stored results stay unchanged.
                        continue;
                }

                input = result;
                // An empty result name stores nothing, but the output still becomes the next
                // primitive's default input.
                this.StoreResult(current.Result, filterPrimitiveResults, input);
            }

            if ((filterRenderContainer as RenderContainer).BackgroundIndex != -1)
            {
                // A primitive whose result is named "BackgroundImage" replaces the dictionary
                // entry, and that image is what the slot keeps.
                this.bitmaps[(filterRenderContainer as RenderContainer).BackgroundIndex] = filterPrimitiveResults["BackgroundImage"];
            }

            // The final image's subregion is copied to the same coordinates on g. If no primitive
            // ran, that image is the source copy made before the loop.
            g.DrawImage(input, Rectangle.Round(primitiveSubregion),
                primitiveSubregion.X, primitiveSubregion.Y, primitiveSubregion.Width, primitiveSubregion.Height, GraphicsUnit.Pixel);

            input.Dispose();
            sourceGraphicAlpha.Dispose();
        }

        /// <summary>
        /// An empty name stores nothing. A repeated name overwrites the earlier entry, so later
        /// references see the newest output.
        /// </summary>
        private void StoreResult(string result, Dictionary<string, Bitmap> filterPrimitiveResults, Bitmap input)
        {
            if (!string.IsNullOrEmpty(result))
            {
                if (filterPrimitiveResults.ContainsKey(result))
                {
                    filterPrimitiveResults[result] = input;
                }
                else
                {
                    filterPrimitiveResults.Add(result, input);
                }
            }
        }

        /// <summary>
        /// An empty name returns null. "SourceGraphic", "FillPaint" and "StrokePaint" all return
        /// the rendered source bitmap. The alpha variants are computed on first request and cached
        /// under their own names, and any other name looks up an earlier stored result.
        /// </summary>
        private Bitmap GetInput(string input, Dictionary<string, Bitmap> filterPrimitiveResults, Graphics g)
        {
            Bitmap result = null;
            if (!string.IsNullOrEmpty(input))
            {
                switch (input)
                {
                    case "SourceGraphic":
                        result = filterPrimitiveResults["SourceGraphic"];
                        break;
                    case "SourceAlpha":
                        {
                            Bitmap sourceAlpha = null;

                            // The cached entry means each filter run computes the source alpha at
                            // most once.
                            if (!filterPrimitiveResults.TryGetValue("SourceAlpha", out sourceAlpha))
                            {
                                filterPrimitiveResults.Add("SourceAlpha",
                                    sourceAlpha = ValueParser.CreateAlpha(filterPrimitiveResults["SourceGraphic"],
                                    Overflow.Clip));
                            }

                            result = sourceAlpha;
                        }
                        break;
                    case "BackgroundImage":
                        // This returns null when the group has no background slot, because the
                        // entry is only added in that case.
                        filterPrimitiveResults.TryGetValue("BackgroundImage", out result);
                        break;
                    case "BackgroundAlpha":
                        {
                            Bitmap sourceAlpha = null;

                            Bitmap backgroundImage = null;

                            // A cached "BackgroundAlpha" short-circuits the check. Without a
                            // cached entry and without "BackgroundImage", the result stays null.
                            if (!filterPrimitiveResults.TryGetValue("BackgroundAlpha", out sourceAlpha)
                                && filterPrimitiveResults.TryGetValue("BackgroundImage", out backgroundImage))
                            {
                                filterPrimitiveResults.Add("BackgroundAlpha",
                                    sourceAlpha = ValueParser.CreateAlpha(backgroundImage,
                                    Overflow.Clip));
                            }
                            result = sourceAlpha;
                        }
                        break;
                    case "FillPaint":
                        result = filterPrimitiveResults["SourceGraphic"];
                        break;
                    case "StrokePaint":
                        result = filterPrimitiveResults["SourceGraphic"];
                        break;
                    default:
                        filterPrimitiveResults.TryGetValue(input, out result);
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// The FillTarget is named graphics here. Its own transforms are applied to its path in
        /// order, then the shape's fit transform. The target is clipped, filled, stroked and
        /// unclipped, and stroke-aware bounds are returned only when requested.
        /// </summary>
        private RectangleF RenderElement(FillTarget graphics, Graphics g, RectangleF rect, 
            bool returnModifiedBounds, out PointF offset)
        {
            GraphicsPath originalPath = null;

            float tranMatrix = 1;

            if (graphics.Transforms != null)
            {
                // The first point is captured before any transform so the offset can measure how
                // far the transforms moved it.
                var origPoint = graphics.Path.PointCount > 0 ? graphics.Path.PathPoints[0] : PointF.Empty;
            
                foreach (ITransformAttribute transform in graphics.Transforms)
                {
                    bool sat = false;
                    // The assignment inside the condition runs only when the ScaleTransform test
                    // fails, so sat marks a MatrixTransform. Only the X scale accumulates: a scale
                    // of 2 followed by a matrix with ScaleX 1.5 gives 3.
                    if (transform is ScaleTransform || (sat = transform is MatrixTransform))
                    {
                        tranMatrix *= sat ? (transform as MatrixTransform).ScaleX : (transform as ScaleTransform).ScaleX;                        
                    }
                    else if (transform is FitTransform)
                    {
                        tranMatrix *= (transform as FitTransform).ComputeScale(g, graphics.Path, 
                        ref originalPath, true);
                    }
                    transform.ApplyTransformation(graphics.Path, ref originalPath);
                }
                // If the first point moves from (10, 10) to (25, 40), the offset is (15, 30). An
                // empty path gives PointF.Empty.
                offset = graphics.Path.PointCount > 0 ? new PointF(graphics.Path.PathPoints[0].X - origPoint.X, 
                    graphics.Path.PathPoints[0].Y - origPoint.Y) : PointF.Empty;
            }
            else
            {
                offset = PointF.Empty;
            }

            // The shape-wide scale is multiplied in after the element's own transforms, and
            // tranMatrix then feeds the pen width below.
            this.scale = this.fitTransform.ComputeScale(g, graphics.Path, ref originalPath, false);
             
            tranMatrix *= this.scale;
            this.fitTransform.TransformPath(graphics.Path, ref originalPath);

            // The clip is the path returned through the ref parameter by the transforms above.
            g.SetClip(originalPath);

            Brush fillBrush;
            if ((graphics.Fill != null))
            {
                // Flatten replaces curves with line segments in the path itself before the brush
                // is created.
                graphics.Path.Flatten();
                fillBrush = (graphics.Fill as PaintDefinition).CreateBrush(this, graphics);

                if ((fillBrush != null))
                {
                    // A radial gradient fills its own BrushPath clipped to the element path.
                    // ResetClip then also removes the earlier clip, so the stroke that follows is
                    // drawn unclipped.
                    if (graphics.Fill is RadialGradient)
                    {
                        g.SetClip(new Region(graphics.Path), CombineMode.Replace);
                        g.FillPath(fillBrush, (graphics.Fill as RadialGradient).BrushPath);
                        g.ResetClip();
                    }
                    else
                    {
                        g.FillPath(fillBrush, graphics.Path);
                    }
                }
            }

            Pen strokePen = null;
            if (graphics.Stroke != null)
            {
                // The pen receives the accumulated scale, which includes the element's transforms
                // and the shape's fit scale.
                strokePen = (graphics.Stroke as StrokeDefinition).CreatePen(this, graphics, tranMatrix);
                if ((strokePen != null))
                {
                    g.DrawPath(strokePen, graphics.Path);
                }
            }

            g.ResetClip();

            // Bounds are only computed when requested, as RenderFilter does. With a stroke,
            // GetBounds widens the path by the pen under an identity matrix.
            RectangleF returnValue = !returnModifiedBounds ? RectangleF.Empty : strokePen != null 
                ? graphics.Path.GetBounds(new Matrix(), strokePen) 
                : graphics.Path.GetBounds();

            return returnValue;
        }
    }
}
