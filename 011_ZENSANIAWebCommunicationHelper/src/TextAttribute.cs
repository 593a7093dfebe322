using System;

namespace ZENSANIA.WebCommunicationHelper
{
    /// <summary>
    /// Class representing simple text attribute of an enum.
    /// </summary>
    public class TextAttribute : Attribute
    {
        /// <summary>
        /// Representation of an enum.
        /// </summary>
        public string TextRepresentation { get; set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="textRepresentation">Representation of an enum.</param>
        public TextAttribute(string textRepresentation)
        {
            // The text is read back by reflection in Extensions.GetString, so each MimeType member
            // must carry exactly one of these.
            TextRepresentation = textRepresentation;
        }
    }
}
