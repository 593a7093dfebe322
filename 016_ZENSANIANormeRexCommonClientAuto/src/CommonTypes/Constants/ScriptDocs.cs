using System;
using System.Linq;

namespace ZENSANIA.NormeRex.Common.CommonTypes.Constants
{
    /// <summary>
    /// Rules for the documentation files that lie beside a script.
    /// </summary>
    public static class ScriptDocs
    {
        /// <summary>
        /// Extensions a script documentation file may have.
        /// </summary>
        public static readonly string[] AllowedExtensions = { ".md", ".html" };

        /// <summary>
        /// True for ".md" and ".html" in any case, with or without the dot.
        /// </summary>
        public static bool IsAllowedExtension(string extension)
        {
            if (string.IsNullOrWhiteSpace(extension))
            {
                return false;
            }

            var withDot = extension.StartsWith('.') ? extension : "." + extension;
            return AllowedExtensions.Any(allowed => string.Equals(allowed, withDot, StringComparison.OrdinalIgnoreCase));
        }
    }
}
