/*
 * Marks one property with an integer lower bound; the parameterless constructor leaves
 * MinimumValue at zero, the int default.
 */
namespace ZENSANIA.DataTransfer.Attributes
{
    using System;

    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class MinimumValueAttribute : Attribute
    {
        public int MinimumValue { get; }

        public MinimumValueAttribute(int minimumValue)
        {
            MinimumValue = minimumValue;
        }

        public MinimumValueAttribute()
        {
        }
    }
}
