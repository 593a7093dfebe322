/*
 * Maps an XML translation file for XmlSerializer. A culture element with name and primary
 * attributes holds repeated text elements directly, with no wrapper. Each text element has key,
 * acceptmissing and acceptpunctuation attributes and its translated string as content. All
 * attribute values stay strings.
 */
using System.Xml.Serialization;

namespace Taldevan.Shared.Model
{
    [XmlRoot(ElementName = "culture")]
    public class Culture
    {

        [XmlAttribute(AttributeName = "name")]
        public string Name { get; set; }

        [XmlAttribute(AttributeName = "primary")]
        public string Primary { get; set; }

        [XmlElement(ElementName = "text")]
        public System.Collections.Generic.List<Text> Text { get; set; }
    }

    [XmlRoot(ElementName = "text")]
    public class Text
    {

        [XmlAttribute(AttributeName = "acceptmissing")]
        public string Acceptmissing { get; set; }

        [XmlAttribute(AttributeName = "acceptpunctuation")]
        public string Acceptpunctuation { get; set; }

        [XmlAttribute(AttributeName = "key")]
        public string Key { get; set; }

        [XmlText]
        public string Value { get; set; }
    }
}
