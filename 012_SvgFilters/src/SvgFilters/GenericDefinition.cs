/*
 * Keeps an XML definition element and its id attribute value, which the constructor reads and
 * Identifier returns.
 */
namespace SvgFilters
{
	using System.Xml;



	internal sealed class GenericDefinition : ᜅ, NorvoZo.IDefinition
	{

		string identifier = "";

		XmlNode node;

		internal GenericDefinition(XmlNode element)
		{

			this.identifier = element.Attributes["id"].Value;

			this.node = element;

		}

		public string Identifier
		{
			get
			{

				return this.identifier;
			}
		}
	}
}
