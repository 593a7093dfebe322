/*
 * Implements three SVG filter primitives on System.Drawing bitmaps: blending two inputs, Gaussian
 * blur and offset. Each constructor reads its attributes from the XML element, sets m_strName and
 * stores the parsed parameters. The caller then passes the input bitmaps to the class's render
 * method, which returns a new bitmap. Blending works on flat byte arrays, one four-byte pixel at a
 * time. The blur copies the locked pixels into buffers, runs up to three box-blur passes per axis
 * while swapping those buffers, and copies the final buffer into a new bitmap.
 */
using System;
using System.Drawing;
using System.Xml;
using System.Xml.XPath;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace SvgFilters
{
    #region feBlend

    /// <summary>
    /// Keeps the mode parsed from "mode" and the name read from "in2". Render picks one per-pixel
    /// formula by mode, or composes the inputs over each other when the mode is Normal.
    /// </summary>
    internal class BlendFilter : NorvoZo.FilterPrimitive
    {

        /// <summary>
        /// Normal is the first member and so the default value, which is why a missing or unmatched
        /// mode leaves m_Type at Normal.
        /// </summary>
        internal enum BlendMode
        {
            Normal,
            Multiply,
            Screen,
            Darken,
            Lighten
        };

        private BlendMode m_Type;
        /// <summary>
        /// Exposed through SecondInputName so the caller can find the second bitmap to pass to
        /// Render.
        /// </summary>
        private string m_strIn2;

        #region constructors

        internal BlendFilter(XmlElement oXML)
            : base(oXML)
        {

            this.m_strName = "feBlend";

            string strType = oXML.GetAttribute("mode");
            m_strIn2 = oXML.GetAttribute("in2");


            // Matching is case-sensitive and has no case for "normal" or unknown values, so those
            // keep the default Normal.
            if (!string.IsNullOrEmpty(strType))
            {
                switch (strType)
                {
                    case "multiply":

                        this.m_Type = BlendMode.Multiply;

                        break;

                    case "screen":

                        this.m_Type = BlendMode.Screen;

                        break;

                    case "darken":

                        this.m_Type = BlendMode.Darken;

                        break;

                    case "lighten":

                        this.m_Type = BlendMode.Lighten;

                        break;

                }
            }


        }

        internal string SecondInputName
        {
            get { return m_strIn2; }
        }

        #endregion

        #region methods

        /// <summary>
        /// rcIn and fDpiZoom matter only for the default branch, where ToClipBounds turns them into
        /// the clip used for composing at full opacity. The four mode methods work on the whole
        /// image and ignore the clip.
        /// </summary>
        internal Bitmap Render(Bitmap imgIn, Bitmap imgIn2, RectangleF rcIn, float fDpiZoom)
        {
            float fOpacity = 1.0f;
            RectangleF rcClip = this.ToClipBounds(rcIn, fDpiZoom);

            switch (m_Type)
            {
                case BlendMode.Multiply:

                    return multiply(imgIn, imgIn2);

                case BlendMode.Screen:

                    return screen(imgIn, imgIn2);

                case BlendMode.Darken:

                    return darken(imgIn, imgIn2);

                case BlendMode.Lighten:

                    return lighten(imgIn, imgIn2);

                default:

                    return CompositeFilter.ComposeOver(imgIn, imgIn2, fOpacity, rcClip);

            }
        }

        /// <summary>
        /// Both inputs are flattened with ToBytes. The loop and the result length come from the
        /// second input, while the output size comes from the first, so the two inputs are expected
        /// to have the same dimensions.
        /// </summary>
        private Bitmap multiply(Bitmap imgIn, Bitmap imgIn2)
        {
            Byte[] bgIn = imgIn.ToBytes();
            Byte[] bgIn2 = imgIn2.ToBytes();

            Int32 numBytes = bgIn2.Length;

            Byte[] result = new Byte[numBytes];

            // The bound i <= numBytes - 4 keeps i + 3 inside the array, and each step covers one
            // four-byte pixel.
            for (Int32 i = 0; i <= (numBytes - 4); i += 4)
            {
                

                float r = bgIn[i + 0] / 255.0f;
                float g = bgIn[i + 1] / 255.0f;
                float b = bgIn[i + 2] / 255.0f;
                float a = bgIn[i + 3] / 255.0f;


                float r2 = bgIn2[i + 0] / 255.0f;
                float g2 = bgIn2[i + 1] / 255.0f;
                float b2 = bgIn2[i + 2] / 255.0f;
                float a2 = bgIn2[i + 3] / 255.0f;
                

                // Result alpha is the union of both alphas, 1 - (1 - a)(1 - a2); for a = 0.5 and
                // a2 = 0.5 that is 0.75, which truncates to 191.
                Byte a0 = (Byte)(255.0f * (1.0f - (1.0f - a) * (1.0f - a2)));

                // Each channel is (1 - a)·c2 + (1 - a2)·c + c·c2; with both alphas 1, c = 0.5 and
                // c2 = 0.4 only the product remains, 0.2, giving byte 51.
                result[i + 0] = (Byte)(255.0f * ((1.0f - a) * r2 + (1.0f - a2) * r + r * r2));
                result[i + 1] = (Byte)(255.0f * ((1.0f - a) * g2 + (1.0f - a2) * g + g * g2));
                result[i + 2] = (Byte)(255.0f * ((1.0f - a) * b2 + (1.0f - a2) * b + b * b2));
                result[i + 3] = a0; 
                
            }

            return result.ToBitmap(imgIn.Width, imgIn.Height); ;
            

        }

        private Bitmap screen(Bitmap imgIn, Bitmap imgIn2)
        {
            Byte[] bgIn = imgIn.ToBytes();
            Byte[] bgIn2 = imgIn2.ToBytes();

            Int32 numBytes = bgIn2.Length;

            Byte[] result = new Byte[numBytes];

            for (Int32 i = 0; i <= (numBytes - 4); i += 4)
            {


                float r = bgIn[i + 0] / 255.0f;
                float g = bgIn[i + 1] / 255.0f;
                float b = bgIn[i + 2] / 255.0f;
                float a = bgIn[i + 3] / 255.0f;


                float r2 = bgIn2[i + 0] / 255.0f;
                float g2 = bgIn2[i + 1] / 255.0f;
                float b2 = bgIn2[i + 2] / 255.0f;
                float a2 = bgIn2[i + 3] / 255.0f;


                Byte a0 = (Byte)(255.0f * (1.0f - (1.0f - a) * (1.0f - a2)));

                // Each channel is c + c2 - c·c2; for c = 0.5 and c2 = 0.4 this gives 0.9 - 0.2 =
                // 0.7, which truncates to 178.
                result[i + 0] = (Byte)(255.0f * (r2 + r - r * r2));
                result[i + 1] = (Byte)(255.0f * (g2 + g - g * g2));
                result[i + 2] = (Byte)(255.0f * (b2 + b - b * b2));
                result[i + 3] = a0;

            }

            return result.ToBitmap(imgIn.Width, imgIn.Height); ;


        }

        private Bitmap darken(Bitmap imgIn, Bitmap imgIn2)
        {
            Byte[] bgIn = imgIn.ToBytes();
            Byte[] bgIn2 = imgIn2.ToBytes();

            Int32 numBytes = bgIn2.Length;

            Byte[] result = new Byte[numBytes];

            for (Int32 i = 0; i <= (numBytes - 4); i += 4)
            {


                float r = bgIn[i + 0] / 255.0f;
                float g = bgIn[i + 1] / 255.0f;
                float b = bgIn[i + 2] / 255.0f;
                float a = bgIn[i + 3] / 255.0f;


                float r2 = bgIn2[i + 0] / 255.0f;
                float g2 = bgIn2[i + 1] / 255.0f;
                float b2 = bgIn2[i + 2] / 255.0f;
                float a2 = bgIn2[i + 3] / 255.0f;


                Byte a0 = (Byte)(255.0f * (1.0f - (1.0f - a) * (1.0f - a2)));

                // Takes the smaller of (1 - a)·c2 + c and (1 - a2)·c + c2; with both alphas 1, c =
                // 0.5 and c2 = 0.4, this gives min(0.5, 0.4) = 0.4, or byte 102.
                result[i + 0] = (Byte)(255.0f * (Math.Min((1.0f - a) * r2 + r, (1.0f - a2) * r + r2)));
                result[i + 1] = (Byte)(255.0f * (Math.Min((1.0f - a) * g2 + g, (1.0f - a2) * g + g2)));
                result[i + 2] = (Byte)(255.0f * (Math.Min((1.0f - a) * b2 + b, (1.0f - a2) * b + b2)));
                result[i + 3] = a0;

            }

            return result.ToBitmap(imgIn.Width, imgIn.Height); ;


        }

        private Bitmap lighten(Bitmap imgIn, Bitmap imgIn2)
        {
            Byte[] bgIn = imgIn.ToBytes();
            Byte[] bgIn2 = imgIn2.ToBytes();

            Int32 numBytes = bgIn2.Length;

            Byte[] result = new Byte[numBytes];

            for (Int32 i = 0; i <= (numBytes - 4); i += 4)
            {


                float r = bgIn[i + 0] / 255.0f;
                float g = bgIn[i + 1] / 255.0f;
                float b = bgIn[i + 2] / 255.0f;
                float a = bgIn[i + 3] / 255.0f;


                float r2 = bgIn2[i + 0] / 255.0f;
                float g2 = bgIn2[i + 1] / 255.0f;
                float b2 = bgIn2[i + 2] / 255.0f;
                float a2 = bgIn2[i + 3] / 255.0f;


                Byte a0 = (Byte)(255.0f * (1.0f - (1.0f - a) * (1.0f - a2)));

                // Same terms as darken but takes the larger; with both alphas 1, c = 0.5 and c2 =
                // 0.4 this gives 0.5, or byte 127.
                result[i + 0] = (Byte)(255.0f * (Math.Max((1.0f - a) * r2 + r, (1.0f - a2) * r + r2)));
                result[i + 1] = (Byte)(255.0f * (Math.Max((1.0f - a) * g2 + g, (1.0f - a2) * g + g2)));
                result[i + 2] = (Byte)(255.0f * (Math.Max((1.0f - a) * b2 + b, (1.0f - a2) * b + b2)));
                result[i + 3] = a0;

            }

            return result.ToBitmap(imgIn.Width, imgIn.Height); ;


        }
        #endregion
    }
    #endregion

    #region feGaussianBlur  

    /// <summary>
    /// Stores a horizontal and a vertical standard deviation. Render widens the clip by the kernel
    /// extent, blurs inside it and redraws the result with a small offset.
    /// </summary>
    internal class GaussianBlurFilter : NorvoZo.FilterPrimitive
    {
        private float[] m_stdDeviation;

        #region constructors
        internal GaussianBlurFilter(XmlElement oXML)
            : base(oXML)
        {
            this.m_strName = "feGaussianBlur";

            string strStdDeviation = oXML.GetAttribute("stdDeviation");

            // One value is used for both axes and two values give x then y. An absent attribute
            // becomes {0}, and therefore {0, 0}. Any other count also falls to {0, 0}, so no blur
            // pass runs.
            float[] aTemp = (!string.IsNullOrEmpty(strStdDeviation)) ? Parse.fl_pr_id_c(0, strStdDeviation) : new float[] { 0 };

            switch (aTemp.Length)
            {
                case 1:

                    this.m_stdDeviation = new float[] { aTemp[0], aTemp[0] };
                    break;

                case 2:

                    this.m_stdDeviation = aTemp;
                    break;

                default:

                    this.m_stdDeviation = new float[] { 0, 0 };
                    break;
            }

        }
        #endregion

        #region methods
        /// <summary>
        /// calcDimension turns the deviations into kernel sizes in device pixels, and applyExtents
        /// grows the clip by that size on every side so the blur can spread past the original
        /// bounds.
        /// </summary>
        internal Bitmap Render(Bitmap imgIn, float fDpiZoom, RectangleF rcClict, Boolean bNoAlpha)
        {

            float fDevX = this.m_stdDeviation[0];
            float fDevY = this.m_stdDeviation[1];

            SizeF szClip = this.calcDimension(fDevX, fDevY, fDpiZoom);

            this.applyExtents(ref rcClict, szClip);

            Bitmap scImg = this.GaussianBlur(imgIn, szClip.Width, szClip.Height, Rectangle.Round(rcClict), bNoAlpha);

            Bitmap retImg = new Bitmap(scImg.Width, scImg.Height);

            using (Graphics g = Graphics.FromImage(retImg))
            {
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;
                g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
                g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.GammaCorrected;

                // The offset is -2 on the shorter axis and scales with the aspect ratio on the
                // longer one; a 200×100 image gives (-4, -2), a square gives (-2, -2), moving the
                // content up and left.
                float dX = imgIn.Width > imgIn.Height ? -2.0f * ((float)imgIn.Width / (float)imgIn.Height) : -2.0f;
                float dY = imgIn.Height > imgIn.Width ? -2.0f * ((float)imgIn.Height / (float)imgIn.Width) : -2.0f;

                PointF offset = new PointF(dX, dY);

                g.DrawImage(scImg, offset);
            }

            return retImg;


        }

        /// <summary>
        /// Locking as 32bpp ARGB gives four bytes per pixel in B, G, R, A order, which is the order
        /// blur reads them in. The bytes are copied into a managed array and unlocked at once, so
        /// the passes never touch the bitmap itself.
        /// </summary>
        private Bitmap GaussianBlur(Bitmap bmp, float dx, float dy, Rectangle rcClip, Boolean bNoAlpha)
        {

            BitmapData data = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

            Int32 dataNumBytes = data.Stride * bmp.Height;

            Byte[] bytesSrc = new Byte[dataNumBytes];
            Byte[] bytesDest = new Byte[dataNumBytes];

            Marshal.Copy(data.Scan0, bytesSrc, 0, dataNumBytes);

            bmp.UnlockBits(data);

            // The clip is clamped to the bitmap, with the width added to the clamped start; a clip
            // of (-5, -5, 50, 50) on a 100×100 bitmap becomes (0, 0, 50, 50).
            Int32 xStart = Math.Max(0, rcClip.X);
            Int32 yStart = Math.Max(0, rcClip.Y);

            Int32 xEnd = Math.Min(bmp.Width, (rcClip.Width + xStart));
            Int32 yEnd = Math.Min(bmp.Height, (rcClip.Height + yStart));

            Rectangle rcBounds = new Rectangle(xStart, yStart, (xEnd - xStart), (yEnd - yStart));

            // Horizontal and vertical passes alternate within each pass. Every pass that runs
            // writes into bytesDest and is then swapped into bytesSrc, so bytesSrc always holds
            // the latest result; if nothing runs, it still holds the untouched copy.
            int passes = 0;
            int radX = 0, diameterX = 0, radY = 0, diameterY = 0;

            const int maxPasses = 3;

            // Choose iteration limits for each pass according to SVG specification.
            for (passes = 0; passes < maxPasses; ++passes)
            {

                // If stdDeviation is mixed Then passes over each direction have to be interleaved
                if (dx > 0f)
                {

                    calcOffQuad(passes, ref dx, ref radX, ref diameterX);

                    if (radX > 0 && diameterX > 0)
                    {

                        // Horizontally, a step of 4 moves along a row and data.Stride moves
                        // between rows. The start offset is the x start and the other offset is
                        // the y start; the vertical call below exchanges all of these roles.
                        blur(bytesSrc, ref bytesDest, (int)dx, radX, diameterX,
                             /*pixelIncrement*/ 4, /*areaStride*/ data.Stride,
                             /*areaStartOffset*/ rcBounds.X, /*areaEndOffset*/ rcBounds.Y,
                             /*areaXDimensions*/ rcBounds.Width, /*areaYDimensions*/ rcBounds.Height, /*skipAlpha*/ bNoAlpha);

                        Swap(ref bytesSrc, ref bytesDest);
                    }
                }

                if (dy > 0f)
                {
                    calcOffQuad(passes, ref dy, ref radY, ref diameterY);

                    if (radY > 0 && diameterY > 0)
                    {
                        blur(bytesSrc, ref bytesDest, (int)dy, radY, diameterY,
                             /*pixelIncrement*/ data.Stride, /*areaStride*/ 4,
                             /*areaStartOffset*/ rcBounds.Y, /*areaEndOffset*/ rcBounds.X,
                             /*areaXDimensions*/ rcBounds.Height, /*areaYDimensions*/ rcBounds.Width, /*skipAlpha*/ bNoAlpha);

                        Swap(ref bytesSrc, ref bytesDest);
                    }
                }
            }

            // Bitmap(width, height) is 32bpp ARGB at the same width, so its stride matches the
            // source and dataNumBytes fits exactly.
            Bitmap bmpResult = new Bitmap(bmp.Width, bmp.Height);

            BitmapData dataResult = bmpResult.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);

            Marshal.Copy(bytesSrc, 0, dataResult.Scan0, dataNumBytes);

            bmpResult.UnlockBits(dataResult);

            return bmpResult;

        }

        /// <summary>
        /// Exchanges only the array references, so no pixel data is copied between passes.
        /// </summary>
        private static void Swap(ref Byte[] a, ref Byte[] b)
        {
            Byte[] tmp = a;
            a = b;
            b = tmp;
        }

        /// <summary>
        /// Runs a moving box sum along each line of the area. The accumulators are primed with the
        /// first min(diameter, length) pixels; at each position the average is written, the pixel
        /// radius steps behind is dropped and the pixel diameter steps ahead is added. Colour is
        /// divided by effAccumNF, the count of non-transparent pixels in the window, while alpha is
        /// divided by extend, the full box size. When bSkipAlpha is true only alpha is summed, so
        /// colour bytes are written as zero. Positions whose window holds no visible pixel keep
        /// whatever destData already contains.
        /// </summary>
        private void blur(
         Byte[] srcData, ref Byte[] destData,
         int extend, int radius, int radiusDiameter,
         int pixelIncrement, int areaStride, int areaStartOffset, int areaEndOffset, int areaXDimensions, int areaYDimensions, Boolean bSkipAlpha)
        {
            Byte srcA, srcG, srcR, srcB;

            int loopEnd = Math.Min(radiusDiameter, areaXDimensions);

            int effAccumNF = 0, pixelStart;

            // yOffset walks across lines on the axis the pass does not blur, and areaEndOffset is
            // where that walk starts.
            for (int yOffset = areaEndOffset, areaYEnd = yOffset + areaYDimensions; yOffset < areaYEnd; yOffset++)
            {

                effAccumNF = 0;

                int yIndex = yOffset * areaStride;

                int accumB = 0, accumG = 0, accumR = 0, accumA = 0;

                for (int loopCounter = 0; loopCounter < loopEnd; loopCounter++)
                {

                    pixelStart = yIndex + (areaStartOffset + loopCounter) * pixelIncrement;

                    srcA = srcData[pixelStart + 3];

                    if (srcA != 0)
                    {

                        if (bSkipAlpha == false)
                        {

                            srcB = srcData[pixelStart + 0];
                            srcG = srcData[pixelStart + 1];
                            srcR = srcData[pixelStart + 2];

                            accumB += srcB;
                            accumG += srcG;
                            accumR += srcR;
                        }

                        accumA += srcA;

                        effAccumNF++;
                    }
                }

                for (int xOffset = areaStartOffset; xOffset < areaXDimensions + areaStartOffset; xOffset++)
                {
                    pixelStart = yIndex + xOffset * pixelIncrement;

                    if (effAccumNF > 0)
                    {
                        destData[pixelStart + 0] = (Byte)(accumB / effAccumNF);
                        destData[pixelStart + 1] = (Byte)(accumG / effAccumNF);
                        destData[pixelStart + 2] = (Byte)(accumR / effAccumNF);
                        destData[pixelStart + 3] = (Byte)(accumA / extend);
                    }

                    // Only after moving radius positions past the start is there a trailing pixel
                    // to remove from the window.
                    if (xOffset >= (radius + areaStartOffset))
                    {

                        int ioffMinR1 = pixelStart - radius * pixelIncrement;

                        srcA = srcData[ioffMinR1 + 3];

                        if (srcA != 0)
                        {
                            if (bSkipAlpha == false)
                            {
                                srcB = srcData[ioffMinR1 + 0];
                                srcG = srcData[ioffMinR1 + 1];
                                srcR = srcData[ioffMinR1 + 2];

                                accumB -= srcB;
                                accumG -= srcG;
                                accumR -= srcR;
                            }
                            accumA -= srcA;

                            effAccumNF--;
                        }
                    }

                    // The leading pixel is added only while it is still inside the area, so the
                    // window shrinks near the far edge.
                    if ((xOffset + radiusDiameter) < (areaXDimensions + areaStartOffset))
                    {

                        int aoffPlusR = pixelStart + radiusDiameter * pixelIncrement;

                        srcA = srcData[aoffPlusR + 3];

                        if (srcA != 0)
                        {
                            if (bSkipAlpha == false)
                            {
                                srcB = srcData[aoffPlusR + 0];
                                srcG = srcData[aoffPlusR + 1];
                                srcR = srcData[aoffPlusR + 2];

                                accumB += srcB;
                                accumG += srcG;
                                accumR += srcR;
                            }
                            accumA += srcA;

                            effAccumNF++;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Adjusts the box for each pass from the kernel size dx. Any dx that is not an even whole
        /// number, including fractions, takes the odd branches. For dx = 5, pass 0 gives rad 2 and
        /// diameter 3, pass 1 gives rad 3 and diameter 2, and pass 2 gives diameter 3 and raises dx
        /// to 6. Because dx is passed by reference, that new 6 becomes extend for the caller's
        /// final pass. For dx = 4, rad and diameter stay at 2 for all three passes.
        /// </summary>
        private void calcOffQuad(int passes, ref float dx, ref int evenRad, ref int evenDiameter)
        {

            switch (passes)
            {
                // Handle even diameter blurs
                case 0:

                    if (dx % 2 != 0)
                    {
                        evenRad = (int)Math.Ceiling(dx / 2f - 1f);
                        evenDiameter = (int)(dx - evenRad);
                    }
                    else
                    {
                        evenRad = (int)(dx / 2f);
                        evenDiameter = (int)(dx - evenRad);
                    }
                    break;

                // Handle odd diameter blurs
                case 1:

                    if (dx % 2 != 0)
                    {
                        evenRad++;
                        evenDiameter--;
                    }
                    break;

                // Handle odd diameter blurs (alternative)
                case 2:
                    if (dx % 2 != 0)
                    {
                        evenDiameter++;
                        dx++;
                    }
                    break;
            }
        }

        /// <summary>
        /// Grows the rectangle by the given size on every side; (10, 10, 20, 20) with (3, 3)
        /// becomes (7, 7, 26, 26).
        /// </summary>
        private void applyExtents(ref RectangleF destRcIn, SizeF destOffSz)
        {
            destRcIn.X -= destOffSz.Width;
            destRcIn.Y -= destOffSz.Height;
            destRcIn.Width += 2 * destOffSz.Width;
            destRcIn.Height += 2 * destOffSz.Height;
        }

        /// <summary>
        /// A deviation of 2 or more uses floor(d · 0.75·√(2π) + 0.5); d = 3 gives floor(6.14) = 6.
        /// A smaller deviation uses d·√(2π), so d = 1 gives about 2.51 and d = 0 gives 0, which
        /// makes GaussianBlur skip every pass. Both results are scaled by fDpiZoom.
        /// </summary>
        private SizeF calcDimension(float dx, float dy, float fDpiZoom)
        {

            float fX;
            float dY, temp;


            if (dx >= 2)
            {

                temp = (float)(0.75 * Math.Sqrt((2 * Math.PI)));
                fX = (float)Math.Floor((float)(dx * temp + 0.5f));
            }
            else
            {
                fX = (float)Math.Sqrt((2 * Math.PI) * Math.Pow(dx, 2));

            }

            if (dy >= 2)
            {

                temp = (float)(0.75 * Math.Sqrt((2 * Math.PI)));
                dY = (float)Math.Floor((float)(dy * temp + 0.5f));

            }
            else
            {
                dY = (float)Math.Sqrt((2 * Math.PI) * Math.Pow(dy, 2));
            }

            SizeF szReturn = new SizeF(fX * fDpiZoom, dY * fDpiZoom);
            return szReturn;
        }



        #endregion
    }
    #endregion

    #region feOffSet

    /// <summary>
    /// Parses dx and dy, defaulting each to 0 when absent, and ShiftImage moves the input by them.
    /// </summary>
    internal class OffsetFilter : NorvoZo.FilterPrimitive
    {
        private float m_dx;
        private float m_dy;

        #region constructors
        internal OffsetFilter(XmlElement oXML)
            : base(oXML)
        {

            this.m_strName = "feOffset";

            string strdx = oXML.GetAttribute("dx");
            string strdy = oXML.GetAttribute("dy");

            this.m_dx = (!string.IsNullOrEmpty(strdx)) ? Parse.fl_pr_to_fl(strdx) : 0;
            this.m_dy = (!string.IsNullOrEmpty(strdy)) ? Parse.fl_pr_to_fl(strdy) : 0;
        }

        #endregion

        #region methods
        /// <summary>
        /// Draws the input onto a transparent canvas of the same size at (dx, dy), with no zoom
        /// scaling. Content moved past an edge is cropped, and the uncovered strip stays
        /// transparent; dx = 5 and dy = -3 leave the left 5 columns and the bottom 3 rows empty.
        /// </summary>
        internal Bitmap ShiftImage(Bitmap imgIn)
        {
            Bitmap imgOut = new Bitmap(imgIn.Width, imgIn.Height);

            Graphics g = Graphics.FromImage(imgOut);
            g.DrawImage(imgIn, new PointF(m_dx, m_dy));
            g.Dispose();

            return imgOut;

        }

        #endregion
    }

    #endregion
}
