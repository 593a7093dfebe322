/*
 * Declares an interface exposing a read-only string Identifier, plus enums naming horizontal and
 * vertical alignment and overflow modes.
 */
namespace NorvoZo{
	internal interface IDefinition{
		string Identifier{
			get;
		}
	}//interface IDefinition
}//namespace

namespace SvgFilters{
	internal enum HorizontalAlignment{None,Near,Center,Right,Far};
	internal enum VerticalAlignment{Top,Upper,Middle,Bottom,Lower};
	internal enum Overflow{Visible,Hidden,Scroll,Clip};
}//namespace
