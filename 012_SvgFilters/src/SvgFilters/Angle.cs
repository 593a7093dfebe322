/*
 * Parses a text angle into a number and an optional unit, leaving the unit Unspecified when no
 * unit part is present.
 */
using System;
using System.Globalization;

namespace SvgFilters{
	internal struct Angle{//CSSAngle
		internal enum AngleUnit{//CSSAngleUnit
			Degrees,
			Gradians,
			Radians,
			Unspecified,
		}
		private float value;
		private AngleUnit unit;

		internal Angle(string text){
			string[] parts = ValueParser.gw(text.Trim());
			// If the number doesn't parse, TryParse leaves value at 0 and no error is raised.
			float.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out value);
			unit = AngleUnit.Unspecified;
			// Only a two-part result gets a unit, and names are matched case-sensitively, so "DEG"
			// throws NotSupportedException while three or more parts stay Unspecified.
			if(parts.Length == 2)
				switch(parts[1]){
					case "deg" : unit = AngleUnit.Degrees; break;
					case "grad" : unit = AngleUnit.Gradians; break;
					case "rad" : unit = AngleUnit.Radians; break;
					default : throw new NotSupportedException(parts[1]);
				}
		}
		internal float Value{
			get{
				return value;
			}
		}
		internal AngleUnit Unit{
			get{
				return unit;
			}
		}	
	}//struct CSSAngle
}//namespace
