/*
 * Wraps a single Length and forwards each constructor to the matching Length constructor, so
 * parsing, the pixel default and percent conversion all follow Length's rules.
 */
namespace SvgFilters{
	internal struct Dimension{//CSSGeneralNumber
		private Length length;
		internal Dimension(float amount){
			length = new Length(amount);
		}
		internal Dimension(float amount, Length.LengthUnit unit){
			length = new Length(amount,unit);
		}
		internal Dimension(string text){
			length = new Length(text);
		}
		internal Dimension(Dimension other, bool asPercent){
			length = new Length(other.Length, asPercent);
		}
		internal Length Length{
			get{
				return length;
			}
		}

	}//struct CSSGeneralNumber	
}//namespace
