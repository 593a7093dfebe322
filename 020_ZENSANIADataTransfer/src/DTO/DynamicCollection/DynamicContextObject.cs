/*
 * Wraps a single value in a serializable holder whose generic argument records the value's type.
 * The non-generic base gives access to the value as object through UntypedValue, which every
 * serializer skips, so only the generic Value member is written. CreateDynamic picks the closed
 * generic type from the value's runtime type: common primitives go through typed Create calls, and
 * anything else goes through reflection.
 */
using System;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using System.Xml.Serialization;

namespace ZENSANIA.DataTransfer.DTO.DynamicCollection;

[Serializable]
[DataContract]
public class DynamicContextObject<T> : DynamicContextObject
{
    [XmlIgnore]
    [IgnoreDataMember]
    [JsonIgnore]
    public override object UntypedValue
    {
        get => this.Value;
        // The cast throws if the assigned object is not a T, so callers must pass a value of the
        // closed type.
        set => this.Value = (T)value;
    }

    [DataMember]
    public T Value { get; set; }
}

[Serializable]
[DataContract]
public class DynamicContextObject
{
    [IgnoreDataMember]
    [XmlIgnore]
    [JsonIgnore]
    public virtual object UntypedValue { get; set; }

    public static DynamicContextObject<T> Create<T>(T value)
    {
        return new DynamicContextObject<T> { Value = value };
    }

    public static DynamicContextObject CreateDynamic(object value)
    {
        if (value is null)
        {
            // A null value yields no holder, because there is no runtime type to choose the
            // generic argument from.
            return null;
        }

        var type = value.GetType();

        var typeCode = Type.GetTypeCode(value.GetType());

        switch (typeCode)
        {
            // Enums report their underlying type code, so without this guard an int-backed enum
            // would be stored as a plain int. With the guard, it reaches the default branch and
            // keeps its enum type.
            case TypeCode.Int32 when !type.IsEnum:
                return Create((int)value);
            case TypeCode.Single:
                return Create((float)value);
            case TypeCode.Double:
                return Create((double)value);
            case TypeCode.DateTime:
                return Create((DateTime)value);
            case TypeCode.String:
                return Create((string)value);
            case TypeCode.Boolean:
                return Create((bool)value);
            case TypeCode.Decimal:
                return Create((decimal)value);
            default:
                // Builds DynamicContextObject of the runtime type by reflection (a Guid yields
                // DynamicContextObject<Guid>), then assigns the value through the overridden
                // UntypedValue.
                var jsonObj = (DynamicContextObject)Activator.CreateInstance(typeof(DynamicContextObject<>)
                    .MakeGenericType(
                        type));
                jsonObj.UntypedValue = value;
                return jsonObj;
        }
    }
}
