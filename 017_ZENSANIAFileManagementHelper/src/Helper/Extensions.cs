/*
 * String helpers for paths and files. They add a trailing backslash, compare against several
 * strings ignoring case, swap environment-variable values and "%NAME%" tokens in both directions,
 * replace the first regex match, and make text usable as a file name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace ZENSANIA.FileManagementHelper.Helper
{
    public static class Extensions
    {
        /// <summary>
        /// Only a backslash is checked and added, so "dir/" becomes "dir/\". A null input stays
        /// null.
        /// </summary>
        public static string AddTrailingSlashes(this string input)
        {
            if (input == null)
                return null;

            if (!input.EndsWith("\\"))
                input += "\\";

            return input;
        }

        /// <summary>
        /// The comparison uses invariant culture and ignores case, so ".ZIP" equals ".zip". A null
        /// string matches only a null argument.
        /// </summary>
        public static bool EqualsAny(this string str, params string[] args)
        {
            return args.Any(x =>
                StringComparer.InvariantCultureIgnoreCase.Equals(x, str));
        }

        /// <summary>
        ///     This extension replaces replaces path variables (in case of windows "%...%")
        ///     with their environment variables. Variables may contain the LocalAppData environment variable.
        /// </summary>
        /// <param name="path">Path with valid windows path variables only.</param>
        /// <param name="variables"></param>
        /// <returns></returns>
        public static string InsertWindowsPathVariables(this string path, params string[] variables)
        {
            // A null or empty list falls back to the built-in set of common folder variables.
            if (variables == null || variables.Length < 1)
                variables = new[]
                {
                    "APPDATA", "LOCALAPPDATA", "ProgramData", "PROGRAMFILES", "PROGRAMFILES(X86)", "PUBLIC", "USERPROFILE"
                };

            if (variables != null && variables.Length < 1)
                return path;

            // Maps expanded values back to tokens, the reverse of ReplacePathVariables. Two
            // variables with the same value keep the first token.
            var evlist = new Dictionary<string, string>();

            foreach (var variable in variables)
            {
                var curvar = Environment.GetEnvironmentVariable(variable);

                if (!string.IsNullOrEmpty(curvar) && !evlist.ContainsKey(curvar))
                    evlist.Add(curvar, $"%{variable}%");
            }

            // Each replacement runs, case-sensitively, on the result of the previous one, in the
            // order the dictionary enumerates its entries.
            return evlist.Aggregate(path,
                (current, replacement) => current.Replace(replacement.Key, replacement.Value));
        }

        /// <summary>
        /// replaceThis is used as a regex pattern, not as literal text. A null or whitespace input
        /// returns null instead of the input.
        /// </summary>
        public static string ReplaceFirst(this string input, string replaceThis, string with,
            RegexOptions options = RegexOptions.None)
        {
            if (string.IsNullOrWhiteSpace(input))
                return null;

            var regex = new Regex(replaceThis, options);
            return regex.Replace(input, with, 1);
        }

        /// <summary>
        ///     This extension replaces replaces path variables (in case of windows "%...%")
        ///     with their environment variables.
        /// </summary>
        /// <param name="path">Path with valid windows path variables only.</param>
        /// <returns></returns>
        public static string ReplacePathVariables(this string path)
        {
            if (string.IsNullOrEmpty(path))
                return path;

            const string VariablePattern = "%([^%]+)%";
            var options = RegexOptions.IgnoreCase;
            var input = path;
            var regex = new Regex(VariablePattern, options);

            // Matches are collected from the unmodified input, and each value found is written
            // into path in place of the first token still present. For example, "%TEMP%\x" with
            // TEMP set becomes the value of TEMP followed by "\x".
            foreach (Match m in regex.Matches(input))
            {
                var varname = m.Groups[1].Value;
                var repText = Environment.GetEnvironmentVariable(varname);

                if (!string.IsNullOrEmpty(repText))
                    path = regex.Replace(
                        path, repText, 1);
            }

            return path;
        }

        /// <summary>
        /// Invalid file and path characters are replaced by the replacement character. When fancy
        /// is set, quote, apostrophe and slash get lookalike characters instead, so "a/b" becomes
        /// "a⁄b". A null replacement yields character 0, which is dropped. If nothing is left, "_"
        /// is returned, so "&lt;&gt;" with a null replacement gives "_". Text with no invalid
        /// characters is returned as the same instance.
        /// </summary>
        public static string ToValidFileName(this string text, char? replacement = '_', bool fancy = true)
        {
            if (string.IsNullOrEmpty(text))
                return string.Empty;

            var invalidChars = Path.GetInvalidFileNameChars().Concat(Path.GetInvalidPathChars()).ToList();
            var result = new StringBuilder(text.Length);
            var changed = false;

            foreach (var c in text)
            {
                var invalid = invalidChars.Contains(c);

                if (invalid)
                    changed = true;

                if (!invalid)
                    result.Append(c);
                else
                {
                    var insert = replacement.GetValueOrDefault();

                    if (fancy)
                        if (c == '"')
                            insert = '”';
                        else if (c == '\'')
                            insert = '’';
                        else if (c == '/')
                            insert = '⁄';

                    if (insert != (char) 0)
                        result.Append(insert);
                }
            }

            if (result.Length == 0)
                return "_";

            if (!changed)
                return text;

            return result.ToString();
        }
    }
}
