// Stand-in for AvalonEdit's highlighting model: a definition is a named set of keywords read from an .xshd file.
using System;
using System.Collections.Generic;

namespace ICSharpCode.AvalonEdit.Highlighting
{
    /// <summary>
    /// Highlighting of one language.
    /// </summary>
    public interface IHighlightingDefinition
    {
        /// <summary>
        /// Name of the language.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Keywords of the language.
        /// </summary>
        IReadOnlyCollection<string> Keywords { get; }
    }

    /// <summary>
    /// Finds a definition by name, for definitions that refer to others.
    /// </summary>
    public interface IHighlightingDefinitionReferenceResolver
    {
        /// <summary>
        /// Returns the definition of that name or null.
        /// </summary>
        IHighlightingDefinition GetDefinition(string name);
    }

    /// <summary>
    /// Registry of the known highlighting definitions.
    /// </summary>
    public class HighlightingManager : IHighlightingDefinitionReferenceResolver
    {
        private readonly Dictionary<string, IHighlightingDefinition> _definitions = new(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The shared registry.
        /// </summary>
        public static HighlightingManager Instance { get; } = new();

        /// <summary>
        /// Adds or replaces a definition.
        /// </summary>
        public void RegisterHighlighting(IHighlightingDefinition definition)
        {
            lock (_definitions)
            {
                _definitions[definition.Name ?? string.Empty] = definition;
            }
        }

        /// <inheritdoc />
        public IHighlightingDefinition GetDefinition(string name)
        {
            lock (_definitions)
            {
                return name != null && _definitions.TryGetValue(name, out IHighlightingDefinition definition) ? definition : null;
            }
        }
    }

    internal sealed class HighlightingDefinition : IHighlightingDefinition
    {
        public HighlightingDefinition(string name, IReadOnlyCollection<string> keywords)
        {
            Name = name;
            Keywords = keywords;
        }

        public string Name { get; }

        public IReadOnlyCollection<string> Keywords { get; }
    }
}
