/*
 * Holds fill settings as strings, each guarded by its own priority, and turns them into a solid
 * color paint. A setter trims and stores its value only when the incoming priority is at least the
 * stored one, so among equal priorities the latest call wins and a lower one is ignored.
 * CreatePaint reads only the color, opacity and alpha scale; the rule is only exposed through its
 * property.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace SvgFilters{
	internal struct FillStyle{//CSSPaint 
		private ValueParser.Priority colorPriority, rulePriority, opacityPriority, alphaScalePriority;
		private string color, rule, opacity, alphaScale;

		internal FillStyle(string value){
			// All priorities start at zero, so the first setter call with a priority of zero or
			// more takes effect; the constructor's color is stored untrimmed.
			colorPriority=rulePriority=opacityPriority=alphaScalePriority=0;
			color=value;
			rule="nonzero";
			opacity="1";
			alphaScale="1";	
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
		internal string Rule{
			get{
				return rule;
			}		
		}
		internal void SetRule(string value, ValueParser.Priority priority){
			if(priority>=rulePriority){
				rulePriority=priority;
				rule=value.Trim();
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
		internal string AlphaScale{
			get{
				return alphaScale;
			}		
		}
		internal void SetAlphaScale(string value, ValueParser.Priority priority){
			if(priority>=alphaScalePriority){
				alphaScalePriority=priority;
				alphaScale=value.Trim();
			}
		}
		internal PaintDefinition CreatePaint(){
			System.Drawing.Color? parsed = ValueParser.gk(color); 
			if(parsed != null){
				// These are text comparisons, so "1.0" still takes this path; the ValueParser.ᜀ
				// result is truncated to int, and FromArgb throws ArgumentException if it falls
				// outside 0 to 255.
				if(opacity!="1" || alphaScale!="1"){//opacity
					float alpha = ValueParser.ᜀ(new string[]{opacity, alphaScale});
					System.Drawing.Color faded = System.Drawing.Color.FromArgb((int)alpha, parsed.Value);
					return new SolidColorPaint(faded);
				}
				return new SolidColorPaint(parsed.Value);
			}
			// A color that ValueParser.gk can't parse yields null rather than a paint.
			return null;		
		}
	}//struct CSSPaint	
}//namespace
