/*
 * Holds font settings, each guarded by its own priority, and builds a GDI+ Font from them. Each
 * setter replaces its value only when the incoming priority is at least the stored one, so among
 * equal priorities the latest call wins. CreateFont reads only family, style, weight and size;
 * variant, stretch, decoration and spacing are only exposed through their properties.
 */
using System;
using System.Drawing;

namespace SvgFilters{
	internal struct FontSettings{//CSSFont
		private ValueParser.Priority familyPriority, stylePriority, variantPriority, weightPriority, stretchPriority, sizePriority, decorationPriority, spacingPriority;
		private string family, style, variant, decoration, spacing;
		private int weight;
		private string stretch;
		private float size;

		internal FontSettings(string value){
			// All priorities start at zero, so the first setter call with a priority of zero or
			// more takes effect. Defaults are weight 400 and size 16, and the family passed here
			// is stored untrimmed.
			familyPriority=stylePriority=variantPriority=weightPriority=stretchPriority=sizePriority=decorationPriority=spacingPriority=0;
			family=value;
			style="normal";
			variant="normal";
			weight=400;
			stretch="normal";
			size=16;
			decoration="none";
			spacing="";
		}		
		internal string Family{
			get{
				return family;
			}
		}
		internal void SetFamily(string value, ValueParser.Priority priority){
			if(priority>=familyPriority){
				familyPriority=priority;
				family=value.Trim();
			}
		}
		internal string Style{
			get{
				return style;
			}
		}
		internal void SetStyle(string value, ValueParser.Priority priority){
			if(priority>=stylePriority){
				stylePriority=priority;
				style=value.Trim();
			}
		}
		internal string Variant{
			get{
				return variant;
			}
		}
		internal void SetVariant(string value, ValueParser.Priority priority){
			if(priority>=variantPriority){
				variantPriority=priority;
				variant=value.Trim();
			}
		}
		internal int Weight{
			get{
				return weight;
			}
		}
		internal void SetWeight(int value, ValueParser.Priority priority){
			if(priority>=weightPriority){
				weightPriority=priority;
				weight=value;
			}
		}
		internal string Stretch{
			get{
				return stretch;
			}
		}
		internal void SetStretch(string value, ValueParser.Priority priority){
			if(priority>=stretchPriority){
				stretchPriority=priority;
				stretch=value.Trim();
			}
		}
		internal float Size{
			get{
				return size;
			}
		}
		internal void SetSize(float value, ValueParser.Priority priority){
			if(priority>=sizePriority){
				sizePriority=priority;
				size=value;
			}
		}
		internal string Decoration{
			get{
				return decoration;
			}
		}
		internal void SetDecoration(string value, ValueParser.Priority priority){
			if(priority>=decorationPriority){
				decorationPriority=priority;
				decoration=value.Trim();
			}
		}
		internal string Spacing{
			get{
				return spacing;
			}
		}
		internal void SetSpacing(string value, ValueParser.Priority priority){
			if(priority>=spacingPriority){
				spacingPriority=priority;
				spacing=value.Trim();
			}
		}
		internal Font CreateFont(){
			FontStyle fontStyle = ValueParser.gp(style);
			// Weights of 600 and above add Bold on top of the parsed style: 700 gives bold, 500
			// does not.
			if(weight>=600)//bold
				fontStyle|=FontStyle.Bold;			
			// This Font constructor takes the size in points and throws ArgumentException for a
			// size of zero or less; the new Font is IDisposable and belongs to the caller.
			Font font = new Font(family, size, fontStyle);
			return font;
		}		
	}//struct CSSFont	
}//namespace
