/*
 * Stores a length as a number plus a unit, defaulting to pixels. Text is trimmed and handed to
 * ValueParser.gw; the first part is read as the number, and a second part, if present, as a unit
 * matched without regard to case.
 */
using System;
using System.Globalization;

namespace SvgFilters{
	internal struct Length{//CSSLength
		internal enum LengthUnit{//CSSLengthUnit
			Em,
			Ex,
			Px,
			Inch,
			Cm,
			Mm,
			Pt,
			Pc,
			Percent,
			Other,
		}
		private float amount;
		private LengthUnit unit;

		internal Length(float value) {
			amount = value;
			unit = LengthUnit.Px;
		}
		internal Length(float value, LengthUnit valueUnit){
			amount = value;
			unit = valueUnit;
		}
		/// <summary>
		/// Converting to percent multiplies a non-percent amount by 100, so 0.5 px becomes 50
		/// percent; an amount already in percent is copied unchanged.
		/// </summary>
		internal Length(Length other, bool asPercent){
			amount = other.Amount;
			if(asPercent){
				if(other.Unit != LengthUnit.Percent)
					amount *= 100;
				unit = LengthUnit.Percent;
			}else
				unit = other.Unit;
		}
		internal Length(string text){
			string[] parts = ValueParser.gw(text.Trim());
			// A failed parse leaves amount at 0 without error.
			float.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out amount);
			// unit must be assigned before ParseUnit is called, because a struct constructor can't
			// call an instance method until every field is assigned.
			unit = LengthUnit.Px;
			ParseUnit(parts);
		}
		private void ParseUnit(string[] parts){
			// Any part count other than two falls back to pixels, and an unrecognised unit throws
			// NotSupportedException.
			if(parts.Length == 2)
				switch(parts[1].Trim().ToLower()){
					case "em" : unit = LengthUnit.Em; break;
					case "ex" : unit = LengthUnit.Ex; break;
					case "%" : unit = LengthUnit.Percent; break;
					case "cm" : unit = LengthUnit.Cm; break;
					case "mm" : unit = LengthUnit.Mm; break;
					case "in" : unit = LengthUnit.Inch; break;
					case "px" : unit = LengthUnit.Px; break;
					case "pt" : unit = LengthUnit.Pt; break;
					case "pc" : unit = LengthUnit.Pc; break;
					default : throw new NotSupportedException(parts[1]);
				}
			else unit = LengthUnit.Px;	
		}
		internal float Amount{
			get{
				return amount;
			}
		}
		internal LengthUnit Unit{
			get{
				return unit;
			}
		}
	}//struct CSSLength	
}//namespace
