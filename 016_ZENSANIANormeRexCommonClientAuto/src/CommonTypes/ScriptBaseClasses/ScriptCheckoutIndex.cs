using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace ZENSANIA.NormeRex.Common.CommonTypes.ScriptBaseClasses
{
    /// <summary>
    /// Content of scripts.index.json: the scripts and documentation files of a checkout with their
    /// hashes at export, so that an import can find what was changed since.
    /// </summary>
    public class ScriptCheckoutIndex
    {
        private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions
        {
            PropertyNameCaseInsensitive = true,
            WriteIndented = true
        };

        /// <summary>
        /// Format version of the index.
        /// </summary>
        public int Version { get; set; } = 1;

        /// <summary>
        /// Exported scripts.
        /// </summary>
        public List<ScriptCheckoutIndexEntry> Scripts { get; set; } = new List<ScriptCheckoutIndexEntry>();

        /// <summary>
        /// Exported script documentation files.
        /// </summary>
        public List<ScriptCheckoutIndexEntry> Documentation { get; set; } = new List<ScriptCheckoutIndexEntry>();

        /// <summary>
        /// Reads an index from its UTF-8 JSON bytes (a byte order mark is allowed); missing lists come back empty.
        /// </summary>
        public static ScriptCheckoutIndex Read(byte[] json)
        {
            ReadOnlySpan<byte> span = json;
            if (span.StartsWith(Encoding.UTF8.Preamble))
            {
                span = span.Slice(Encoding.UTF8.Preamble.Length);
            }

            var index = JsonSerializer.Deserialize<ScriptCheckoutIndex>(span, JsonOptions) ?? new ScriptCheckoutIndex();
            index.Scripts ??= new List<ScriptCheckoutIndexEntry>();
            index.Documentation ??= new List<ScriptCheckoutIndexEntry>();
            return index;
        }

        /// <summary>
        /// Writes the index as indented JSON.
        /// </summary>
        public string ToJson()
        {
            return JsonSerializer.Serialize(this, JsonOptions);
        }

        /// <summary>
        /// Finds the script entry for a path; separators and case do not matter.
        /// </summary>
        public ScriptCheckoutIndexEntry FindByRelativePath(string relativePath)
        {
            return Find(Scripts, relativePath);
        }

        /// <summary>
        /// Finds the documentation entry for a path; separators and case do not matter.
        /// </summary>
        public ScriptCheckoutIndexEntry FindDocumentationByRelativePath(string relativePath)
        {
            return Find(Documentation, relativePath);
        }

        /// <summary>
        /// Hash of a script's bytes: SHA-256 as lowercase hex.
        /// </summary>
        public static string ComputeContentHash(byte[] content)
        {
            return Convert.ToHexStringLower(SHA256.HashData(content ?? Array.Empty<byte>()));
        }

        /// <summary>
        /// Hash of a documentation file; the extension is part of the hash, so a file that changes
        /// its format counts as changed.
        /// </summary>
        public static string ComputeFileHash(byte[] content, string extension)
        {
            var extensionBytes = Encoding.UTF8.GetBytes((extension ?? string.Empty).ToLowerInvariant() + "\n");
            return ComputeContentHash(extensionBytes.Concat(content ?? Array.Empty<byte>()).ToArray());
        }

        private static ScriptCheckoutIndexEntry Find(List<ScriptCheckoutIndexEntry> entries, string relativePath)
        {
            var key = Normalize(relativePath);
            return entries?.FirstOrDefault(entry => string.Equals(Normalize(entry.RelativePath), key, StringComparison.OrdinalIgnoreCase));
        }

        private static string Normalize(string relativePath)
        {
            return (relativePath ?? string.Empty).Replace('\\', '/').TrimStart('/');
        }
    }
}
