/*
 * Declares attribute classes that carry a string, an enum value, a claim list or nothing.
 * ApplicationErrorStatus uses ButtonTypeAttribute and CategoryTypeAttribute. Classes without
 * AttributeUsage get the defaults: any target, inherited, one instance per target.
 */
using System;
using System.Linq;
using System.Collections.Generic;


namespace WelriRen.Model
{
    /// <summary>
    /// Limited to fields such as enum members, once each. An explicit null argument throws, while
    /// no arguments give an empty pattern array.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class AdditionalInfoRegexAttribute : Attribute
    {
        public string[] Patterns { get; set; }

        public AdditionalInfoRegexAttribute(params string[] patterns)
        {
            this.Patterns = patterns ?? throw new ArgumentNullException(nameof(patterns));
        }
    }

    /// <summary>
    /// Has no Attribute suffix, so it is written as [Section(...)]. Value exposes the section
    /// through IEspCustomAttribute&lt;EventTypeSection&gt;.
    /// </summary>
    public class Section : Attribute, IEspCustomAttribute<EventTypeSection>
    {
        public EventTypeSection Value { get; }

        public Section(EventTypeSection section)
        {
            this.Value = section;
        }
    }

    public class RequiresClaim : Attribute, IEspCustomAttribute<List<UserClaim>>
    {
        public List<UserClaim> Value { get; }

        /// <summary>
        /// Copies the params array into a new list; an explicit null makes ToList throw
        /// ArgumentNullException.
        /// </summary>
        public RequiresClaim(params UserClaim[] claims)
        {
            Value = claims.ToList();
        }
    }

    public class CodeAttribute : Attribute
    {
        public string Value { get; }

        public CodeAttribute(string code)
        {
            Value = code;
        }
    }

    /// <summary>
    /// Carries no data, so only its presence on a target can be checked.
    /// </summary>
    public class RequiresAdmin : Attribute
    {
        public RequiresAdmin() { }
    }

    public class ButtonTypeAttribute : Attribute
    {
        public string Type { get; }

        public ButtonTypeAttribute(string Type)
        {
            this.Type = Type;
        }
    }

    public class CategoryTypeAttribute : Attribute
    {
        public string Type { get; }

        public CategoryTypeAttribute(string Type)
        {
            this.Type = Type;
        }
    }

    /// <summary>
    /// Can be written as [SystemTaskAttribute], because the compiler adds the Attribute suffix. It
    /// carries no data.
    /// </summary>
    public class SystemTaskAttributeAttribute : Attribute
    {
        public SystemTaskAttributeAttribute() { }
    }

    public class CssClassAttribute : Attribute
    {
        public string Class { get; }

        public CssClassAttribute(string @class)
        {
            this.Class = @class;
        }
    }

    public class CssIconAttribute : Attribute
    {
        public string Icon { get; }

        public CssIconAttribute(string icon)
        {
            this.Icon = icon;
        }
    }

    public class TranslationTerm : Attribute
    {
        public string Term { get; }

        public TranslationTerm(string term)
        {
            this.Term = term;
        }
    }

    public class CustomValueDataType : Attribute
    {
        public CustomValueDataType() { }
    }

}
