namespace ZENSANIA.DataTransfer.Attributes
{
    using System;
    using ZENSANIA.DataTransfer.Interface;

    /// <summary>
    /// Marks a property to be persisted under Name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class PersistantParamAttribute : Attribute, INameAttribute
    {
        /// <summary>
        /// Name to serialize the property to.
        /// If null of empty then the lower-case property name is used for serialization
        /// </summary>
        public string Name { get; }

        public PersistantParamAttribute(string name)
        {
            Name = name;
        }

        public PersistantParamAttribute()
        {
        }
    }

    /// <summary>
    /// Marks a property whose class is persisted as a group under Name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class PersistantParamClassAttribute : Attribute, INameAttribute
    {
        /// <summary>
        /// Name to serialize the property to.
        /// If null of empty then the lower-case property name is used for serialization
        /// </summary>
        public string Name { get; }

        public PersistantParamClassAttribute(string name)
        {
            Name = name;
        }

        public PersistantParamClassAttribute()
        {
        }
    }

    /// <summary>
    /// Marks a property to be sent as a query parameter under Name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class QueryParamAttribute : Attribute, INameAttribute
    {
        /// <summary>
        /// Name to serialize the property to.
        /// If null of empty then the lower-case property name is used for serialization
        /// </summary>
        public string Name { get; }

        public QueryParamAttribute(string name)
        {
            Name = name;
        }

        public QueryParamAttribute()
        {
        }
    }

    /// <summary>
    /// Marker only; carries no data.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class QueryClassAttribute : Attribute
    {
        public QueryClassAttribute()
        {
        }
    }

    /// <summary>
    /// Marker only; carries no data.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class WithoutOverrideAttribute : Attribute
    {
        public WithoutOverrideAttribute()
        {
        }
    }

    /// <summary>
    /// Query parameter nested below a parent parameter.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class QuerySubParamAttribute : Attribute, INameAttribute
    {
        /// <summary>
        /// Name to serialize the property to.
        /// If null of empty then the lower-case property name is used for serialization
        /// </summary>
        public string Name { get; }

        public QuerySubParamAttribute(string name)
        {
            Name = name;
        }

        public QuerySubParamAttribute()
        {
        }
    }

    /// <summary>
    /// Has no AttributeUsage, so it is allowed on any target, unlike its siblings.
    /// </summary>
    public sealed class QueryParamClassAttribute : Attribute, INameAttribute
    {
        /// <summary>
        /// Name to serialize the property to.
        /// If null of empty then the lower-case property name is used for serialization
        /// </summary>
        public string Name { get; }

        public QueryParamClassAttribute(string name)
        {
            Name = name;
        }

        public QueryParamClassAttribute()
        {
        }
    }
}
