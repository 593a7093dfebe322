using System.Linq;
using System.Reflection;

namespace ZENSANIA.WebCommunicationHelper
{
    /// <summary>
    /// Class containing extension methods for <see cref="MimeType"/> enum.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Gets string representation of a mimetype.
        /// </summary>
        /// <param name="mimeType"></param>
        /// <returns>Returns string representation of the provided media type or null if the media type isn't correct or present.</returns>
        public static string GetString(this MimeType mimeType)
        {
            var enumType = typeof(MimeType);

            // Filtering on the declaring type skips members named like the value that come from
            // System.Enum; an undefined numeric value finds no member and yields null.
            MemberInfo memberInfo = enumType.GetMember(mimeType.ToString()).FirstOrDefault(m => m.DeclaringType == enumType);

            if (memberInfo == null)
            {
                return null;
            }

            // Indexing [0] throws if a member lacks a TextAttribute, so every enum member needs
            // one.
            return ((TextAttribute)memberInfo.GetCustomAttributes(typeof(TextAttribute), false)[0]).TextRepresentation;
        }
    }
}
