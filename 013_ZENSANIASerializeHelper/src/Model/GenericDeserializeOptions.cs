using System.Collections.Generic;

namespace ZENSANIA.SerializeHelper.Model
{
    /// <summary>
    /// Settings for mapping property names during generic deserialization.
    /// </summary>
    public class GenericDeserializeOptions
    {
        /// <summary>
        /// Maps JSON property names to CLR property names (case-insensitive).
        /// If null or empty, direct name matching will be used.
        /// </summary>
        public Dictionary<string, string> PropertyMappings { get; set; }

        public GenericDeserializeOptions()
        {
            // Starts with an empty map so callers can add entries without checking for null.
            PropertyMappings = new Dictionary<string, string>();
        }
    }
}
