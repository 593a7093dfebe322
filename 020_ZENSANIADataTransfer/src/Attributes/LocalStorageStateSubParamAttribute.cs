namespace ZENSANIA.DataTransfer.Attributes
{
    using System;
    using ZENSANIA.DataTransfer.Interface;

    /// <summary>
    /// Like LocalStorageStateParam, but for properties nested one level below.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class LocalStorageStateSubParamAttribute : Attribute, INameAttribute
    {
        /// <summary>
        /// Name to serialize the property to.
        /// If null of empty then the lower-case property name is used for serialization
        /// </summary>
        public string Name { get; }

        public LocalStorageStateSubParamAttribute(string name)
        {
            Name = name;
        }

        public LocalStorageStateSubParamAttribute()
        {
        }
    }
}
