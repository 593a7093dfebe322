// Stand-in for AvalonEdit's .xshd loader: reads the definition's name and its <Word> keywords.
using System;
using System.Collections.Generic;
using System.Xml;

namespace ICSharpCode.AvalonEdit.Highlighting.Xshd
{
    /// <summary>
    /// Contents of an .xshd file.
    /// </summary>
    public class XshdSyntaxDefinition
    {
        /// <summary>
        /// Name of the language.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Words listed in the file's keyword groups.
        /// </summary>
        public List<string> Keywords { get; } = new();
    }

    /// <summary>
    /// Loads .xshd highlighting files.
    /// </summary>
    public static class HighlightingLoader
    {
        /// <summary>
        /// Reads an .xshd document.
        /// </summary>
        public static XshdSyntaxDefinition LoadXshd(XmlReader reader)
        {
            ArgumentNullException.ThrowIfNull(reader);
            XshdSyntaxDefinition definition = new();
            reader.Read();
            while (!reader.EOF)
            {
                if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "Word")
                {
                    // Reading the content moves the reader past the element.
                    string word = reader.ReadElementContentAsString().Trim();
                    if (word.Length > 0)
                    {
                        definition.Keywords.Add(word);
                    }

                    continue;
                }

                if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "SyntaxDefinition")
                {
                    definition.Name = reader.GetAttribute("name");
                }

                reader.Read();
            }

            if (definition.Name == null)
            {
                throw new XmlException("The document is no SyntaxDefinition.");
            }

            return definition;
        }

        /// <summary>
        /// Turns a read .xshd document into a definition and registers it with the resolver when that is a manager.
        /// </summary>
        public static IHighlightingDefinition Load(XshdSyntaxDefinition syntaxDefinition, IHighlightingDefinitionReferenceResolver resolver)
        {
            ArgumentNullException.ThrowIfNull(syntaxDefinition);
            HighlightingDefinition definition = new(syntaxDefinition.Name, new HashSet<string>(syntaxDefinition.Keywords, StringComparer.OrdinalIgnoreCase));
            (resolver as HighlightingManager)?.RegisterHighlighting(definition);
            return definition;
        }
    }
}
