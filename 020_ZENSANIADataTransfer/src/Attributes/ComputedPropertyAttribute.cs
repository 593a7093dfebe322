namespace ZENSANIA.DataTransfer.Attributes
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Attribute for properties that should not be saved but are computed during runtime
    /// </summary>
    public class ComputedPropertyAttribute : Attribute
    {
        /// <summary>
        /// Names of the properties the value is computed from; null only when a null array is
        /// passed explicitly.
        /// </summary>
        public List<string> SourceProperties { get; set; }

        public ComputedPropertyAttribute(params string[] propertyNames)
        {
            this.SourceProperties = propertyNames?.ToList();
        }
    }
}
