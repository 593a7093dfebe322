/*
 * Maps content from a target rectangle into a source rectangle, placing it by horizontal and
 * vertical alignment. A constructor fixes the two rectangles and the alignment; ComputeScale then
 * derives per-axis scales and offsets, transforms a path with them, builds or rescales a clip path
 * and returns one scale. The offsets it computes stay in fields and are read back through Offset,
 * so Offset only reports them after ComputeScale has run.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using NorvoZo;

namespace SvgFilters{
	internal class FitTransform : NorvoZo.ITransformAttribute{		
		private System.Drawing.RectangleF target = new RectangleF();
		private System.Drawing.RectangleF source = new RectangleF();

		private float offsetX = 0;//水平转换
		private float offsetY = 0;//垂直转换

		private HorizontalAlignment horizontalAlignment = HorizontalAlignment.Center;//水平时对齐方式
		private VerticalAlignment verticalAlignment = VerticalAlignment.Middle;//垂直时对齐方式

		/// <summary>
		/// When false, the aspect comparisons in ComputeScale are reversed, so the other axis
		/// drives the scale.
		/// </summary>
		private bool meet = true;
		/// <summary>
		/// Records whether the second constructor received a target rectangle; the first
		/// constructor leaves it true.
		/// </summary>
		private bool hasTarget = true;//非空
		
        /// <summary>
        /// viewBox needs at least four values, read as x, y, width and height. A null or empty
        /// aspectRatio keeps Center/Middle with meet true; "none" selects None/Top, which makes
        /// ComputeScale scale each axis on its own.
        /// </summary>
        internal FitTransform(float[] viewBox, string aspectRatio, System.Drawing.RectangleF viewport)
		{
			target = new System.Drawing.RectangleF(viewBox[0], viewBox[1], viewBox[2], viewBox[3]);
			if(string.IsNullOrEmpty(aspectRatio))
			{
				horizontalAlignment = HorizontalAlignment.Center;
				verticalAlignment = VerticalAlignment.Middle;
			}
			else
			{
				if(aspectRatio == "none")
				{
					horizontalAlignment = HorizontalAlignment.None;
					verticalAlignment = VerticalAlignment.Top;
				}
				else
				{
					horizontalAlignment = ValueParser.gm(aspectRatio);
					verticalAlignment = ValueParser.gn(aspectRatio);
				}
				
				// meet is parsed even for "none", so it still decides which axis the returned
				// scale comes from.
				meet = ValueParser.gl(aspectRatio);
			}
			source = viewport;
		}

        internal FitTransform(System.Drawing.RectangleF? targetRect, System.Drawing.RectangleF sourceRect, HorizontalAlignment hAlign, VerticalAlignment vAlign)
		{
			// With no target the content box equals the viewport, so both aspects match and
			// ComputeScale yields scales of 1.
			target = (hasTarget = targetRect != null) ? targetRect.Value : sourceRect;//如不为空返回不为空,否则返回sourceRect;
			source = sourceRect;
			horizontalAlignment = hAlign;
			verticalAlignment = vAlign;
		}

		internal System.Drawing.RectangleF Target{
			get{
				return target;
			}
		}

		internal System.Drawing.RectangleF Source{
			get{
				return source;
			}
		}

		/// <summary>
		/// Builds a fresh [x, y] array on each call, so callers can't alter the stored offsets
		/// through it.
		/// </summary>
		internal float[] Offset{
			get{
				float[] result = new float[2];
				result[0] = offsetX;
				result[1] = offsetY;
				return result;
			}
		}

		internal void TransformPath(GraphicsPath path, ref GraphicsPath clip)
		{
			
		}

		internal RectangleF TransformRect(RectangleF rect)
		{
			return rect;
		}

		internal PointF[] TransformPoints(params PointF[] points)
		{
			return points;
		}

        internal float ComputeScale(System.Drawing.Graphics graphics, System.Drawing.Drawing2D.GraphicsPath path, ref System.Drawing.Drawing2D.GraphicsPath clip, bool useOrigin)
		{
			float left,top,right,bottom;

			// With useOrigin the target's own left and top are subtracted, so its corner lands on
			// the viewport's corner; without it target coordinate 0 lands there.
			if(useOrigin)
			{
				left = target.Left;
				top = target.Top;
				right = target.Right;
				bottom = target.Bottom;
			}
			else
			{
				left = 0;
				top = 0;
				right = 0;
				bottom = 0;
			}

			// A zero width or height makes these ratios infinite or NaN under float division. With
			// meet and equal aspects both flags below are true.
			float sourceAspect = source.Width/source.Height;
			float targetAspect = target.Width/target.Height;
			bool bAspectXSmaller = meet ? sourceAspect <= targetAspect : sourceAspect >= targetAspect;
			bool bAspectYSmaller = meet ? sourceAspect >= targetAspect : sourceAspect <= targetAspect;			

			Matrix matrix = new Matrix();

			// Example with meet: viewport 200x100, target 100x100 gives aspects 2 and 1, X flag
			// false and Y flag true, so scaleX = 100/100 = 1 and scaleY = 100/100 = 1; with "none"
			// scaleX becomes 200/100 = 2, stretching horizontally.
			float scaleX = (bAspectXSmaller || horizontalAlignment == HorizontalAlignment.None) ? source.Width/target.Width : source.Height/target.Height;
			float scaleY = (bAspectYSmaller || verticalAlignment == VerticalAlignment.Top) ? source.Height/target.Height : source.Width/target.Width;

			// Offsets are found in target units and then multiplied by the scale. Continuing the
			// example with Center and the target at 0,0: offsetX = 0 + 200/2/1 - 100/2 = 50,
			// centering the 100-wide content.
			if(bAspectXSmaller)
			{
				offsetX = source.X/scaleX - left;
			}
			else
			{
				switch(horizontalAlignment)
				{
					case HorizontalAlignment.None:
					case HorizontalAlignment.Near:
						offsetX = source.X/scaleX - left;
						break;
					case HorizontalAlignment.Center:
					case HorizontalAlignment.Far:
						offsetX = (source.X/scaleX - left) + source.Width/2/scaleX - target.Width/2;
						break;					
					case HorizontalAlignment.Right:
						// With useOrigin this maps the target's right edge onto the viewport's
						// right edge.
						offsetX = source.Right/scaleX - right;
						break;
					default:
						throw new NotSupportedException("");
				}
			}

            offsetX *= scaleX;

			if(bAspectYSmaller)
			{
				offsetY = source.Y/scaleY - top;
			}
			else
			{
				switch(verticalAlignment)
				{
					case VerticalAlignment.Top:
					case VerticalAlignment.Upper:
						offsetY = source.Y/scaleY - top;
						break;
					case VerticalAlignment.Middle:
					case VerticalAlignment.Lower:
						offsetY = (source.Y/scaleY - top) + source.Height/2/scaleY - target.Height/2;
						break;					
					case VerticalAlignment.Bottom:
						offsetY = source.Bottom/scaleY - bottom;
						break;
					default:
						throw new NotSupportedException("");
				}
			}

            offsetY *= scaleY;

			// Matrix methods default to prepend order, so each point is scaled first and then
			// shifted, which is why the offsets were multiplied by the scale.
			matrix.Translate(offsetX, offsetY);
			matrix.Scale(scaleX, scaleY);			
		
			path.Transform(matrix);					
					
			// With no clip a new path covering the viewport is created and handed back through the
			// ref parameter, and the caller then holds it.
			if(clip == null)
			{
				clip = new GraphicsPath();
				clip.AddRectangle(source);
			}
			else
			{
				// An existing clip is scaled so its bounds' right and bottom, measured from 0,
				// reach the viewport's width and height, then moved to the viewport corner; bounds
				// right 50 and width 200 give a factor of 4.
				Matrix clipMatrix = new Matrix();
				clipMatrix.Translate(source.X, source.Y);
				RectangleF clipBounds = clip.GetBounds();
				float clipScaleX = source.Width/clipBounds.Right;
				float clipScaleY = source.Height/clipBounds.Bottom;
				clipMatrix.Scale(clipScaleX, clipScaleY);
				clip.Transform(clipMatrix);
			}

			// Only the Y flag picks the result, so with equal aspects scaleY is returned.
			if(bAspectYSmaller)
				return scaleY;
			else
				return scaleX;
		}
	}//class
}//namespace
