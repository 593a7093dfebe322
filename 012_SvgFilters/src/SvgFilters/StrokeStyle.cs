/*
 * Holds stroke settings as strings, each guarded by its own priority, and turns them into a GDI+
 * Pen. A setter trims and stores its value only when the incoming priority is at least the stored
 * one. CreatePen paints with a caller-supplied brush and checks the color only for parseability,
 * while CreateColorPen builds the pen color itself and applies opacity and alpha. Both read width
 * as a Length and set the miter limit, join, caps and dash the same way.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace SvgFilters{
	internal struct StrokeStyle{//CSSStroke
		private ValueParser.Priority colorPriority, widthPriority, capPriority, joinPriority, miterLimitPriority, dashPriority, dashOffsetPriority, opacityPriority, alphaPriority;
		private string color, width, cap, join, miterLimit, dash, dashOffset, opacity, alpha;

		internal StrokeStyle(string value){
			// All priorities start at zero; defaults are width 1, butt caps, miter joins, miter
			// limit 4 and no dash, and the initial color is stored untrimmed.
			colorPriority=widthPriority=capPriority=joinPriority=miterLimitPriority=dashPriority=dashOffsetPriority=opacityPriority=alphaPriority=0;
			color=value;
			width="1";
			cap="butt";
			join="miter";
			miterLimit="4";
			dash="none";
			dashOffset="0";
			opacity="1";//opacity
			alpha="1";
		}		
		internal string Color{
			get{
				return color;
			}
		}
		internal void SetColor(string value, ValueParser.Priority priority){
			if(priority>=colorPriority){
				colorPriority=priority;
				color=value.Trim();
			}
		}
		internal string Width{
			get{
				return width;
			}
		}
		internal void SetWidth(string value, ValueParser.Priority priority){
			if(priority>=widthPriority){
				widthPriority=priority;
				width=value.Trim();
			}
		}
		internal string Cap{
			get{
				return cap;
			}
		}
		internal void SetCap(string value, ValueParser.Priority priority){
			if(priority>=capPriority){
				capPriority=priority;
				cap=value.Trim();
			}
		}
		internal string Join{
			get{
				return join;
			}
		}
		internal void SetJoin(string value, ValueParser.Priority priority){
			if(priority>=joinPriority){
				joinPriority=priority;
				join=value.Trim();
			}
		}
		internal string MiterLimit{
			get{
				return miterLimit;
			}
		}
		internal void SetMiterLimit(string value, ValueParser.Priority priority){
			if(priority>=miterLimitPriority){
				miterLimitPriority=priority;
				miterLimit=value.Trim();
			}
		}
		internal string Dash{
			get{
				return dash;
			}
		}
		internal void SetDash(string value, ValueParser.Priority priority){
			if(priority>=dashPriority){
				dashPriority=priority;
				dash=value.Trim();
			}
		}
		internal string DashOffset{
			get{
				return dashOffset;
			}
		}
		internal void SetDashOffset(string value, ValueParser.Priority priority){
			if(priority>=dashOffsetPriority){
				dashOffsetPriority=priority;
				dashOffset=value.Trim();
			}
		}
		internal string Opacity{
			get{
				return opacity;
			}
		}
		internal void SetOpacity(string value, ValueParser.Priority priority){
			if(priority>=opacityPriority){
				opacityPriority=priority;
				opacity=value.Trim();
			}
		}
		internal string Alpha{
			get{
				return alpha;
			}
		}
		internal void SetAlpha(string value, ValueParser.Priority priority){
			if(priority>=alphaPriority){
				alphaPriority=priority;
				alpha=value.Trim();
			}
		}
		/// <summary>
		/// The brush sets the paint, so opacity and alpha aren't read here, and a color
		/// ValueParser.gk can't parse yields null even when a brush is supplied.
		/// </summary>
		internal Pen CreatePen(Brush brush, SizeF viewport, float scale){
			if(ValueParser.gk(color) != null){
				// width goes through Length, so a bare number counts as pixels and an unrecognised
				// unit part throws NotSupportedException.
				Length penWidth = new Length(width);
				Pen pen = new Pen(brush, ValueParser.ᜀ(penWidth, viewport.Width, scale));
				pen.MiterLimit = ValueParser.gx(miterLimit);
				pen.LineJoin = ValueParser.gs(join);
				// The same cap is applied to both ends of each line.
				System.Drawing.Drawing2D.LineCap lineCap = ValueParser.gq(cap);
				pen.StartCap = lineCap;
				pen.EndCap = lineCap;
				// Only the exact text "none" skips dashing; any other value, even an empty one,
				// goes to ValueParser.gr.
				if(dash != "none")
					pen.DashPattern = ValueParser.gr(dash);				
				// The new Pen is IDisposable and belongs to the caller.
				return pen;
			}
			return null;
		}
		internal Pen CreateColorPen(SizeF viewport, float scale){
			System.Drawing.Color? parsed = ValueParser.gk(color);
			if(parsed != null){
				Length penWidth = new Length(width);
				System.Drawing.Color penColor = parsed.Value;
				// These are text comparisons, so only the exact string "1" for both keeps the
				// parsed color's own alpha; otherwise the ValueParser.ᜀ result is truncated to int
				// and must lie between 0 and 255 or FromArgb throws ArgumentException.
				if(opacity!="1" || alpha!="1"){//stroke-opacity
					float alphaValue = ValueParser.ᜀ(new string[]{opacity, alpha});
					penColor = System.Drawing.Color.FromArgb((int)alphaValue, parsed.Value);
				}
				Pen pen = new Pen(penColor, ValueParser.ᜀ(penWidth, viewport.Width, scale));
				pen.MiterLimit = ValueParser.gx(miterLimit);
				pen.LineJoin = ValueParser.gs(join);
				System.Drawing.Drawing2D.LineCap lineCap = ValueParser.gq(cap);
				pen.StartCap = lineCap;
				pen.EndCap = lineCap;
				if(dash != "none")
					pen.DashPattern = ValueParser.gr(dash);
				return pen;
			}
			// An unparseable color yields null, so callers must check for it before drawing.
			return null;
		}

	}//struct CSSStroke	
}//namespace
