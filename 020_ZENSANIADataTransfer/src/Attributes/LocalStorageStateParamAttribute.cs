namespace ZENSANIA.DataTransfer.Attributes
{
    using System;
    using ZENSANIA.DataTransfer.Interface;

    /// <summary>
    /// Marks a property to be stored in local storage state under Name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class LocalStorageStateParamAttribute : Attribute, INameAttribute
    {
        /// <summary>
        /// Name to serialize the property to.
        /// If null of empty then the lower-case property name is used for serialization
        /// </summary>
        public string Name { get; }

        public LocalStorageStateParamAttribute(string name)
        {
            Name = name;
        }

        public LocalStorageStateParamAttribute()
        {
        }
    }
}
