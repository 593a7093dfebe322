/*
 * Captures one scalar value as an invariant-culture string plus the type information needed to
 * rebuild it, so the value can cross serialization as plain members. The constructor records
 * TypeName, TypeCode and IsEnum, and fills StringValue for primitives, strings, DateTime and Guid.
 * Any other object keeps a null StringValue and reads back as null. GetValue reverses the process
 * by branching on TypeCode and IsEnum, and GetType resolves enum type names across the loaded
 * assemblies.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using System.Xml.Serialization;

namespace ZENSANIA.DataTransfer.DTO.DynamicCollection
{
    [Serializable]
    [DataContract]
    public class SerializableObject
    {
        public SerializableObject()
        {
            /* The Parameterless Constructor is required for DataContract serialization. */
        }

        public SerializableObject(object obj)
        {
            // handle null
            if (obj == null) return;

            Type valueType = obj.GetType();

            // populate type info
            TypeName = valueType.FullName;
            // IsEnum is needed because Type.GetTypeCode of an enum returns its underlying integral
            // code, so TypeCode alone cannot tell an enum from a plain number.
            IsEnum = valueType.IsEnum || valueType.IsSubclassOf(typeof(Enum));

            TypeCode typeCode = Type.GetTypeCode(valueType);
            TypeCode = typeCode;

            // serialize the object to a string via .NET TypeConverter semantics
            // (implicit builtin support for standard primitive types)
            switch (typeCode)
            {
                // The TypeCode property hides the enum type inside this class, which is why the
                // labels say System.TypeCode. Empty is reported only for a null type, which a
                // non-null obj cannot have.
                case System.TypeCode.Empty:
                    return;
                case System.TypeCode.Boolean:
                case System.TypeCode.Char:
                case System.TypeCode.Byte:
                case System.TypeCode.Int16:
                case System.TypeCode.UInt16:
                case System.TypeCode.Int32:
                case System.TypeCode.UInt32:
                case System.TypeCode.Int64:
                case System.TypeCode.UInt64:
                case System.TypeCode.Single:
                case System.TypeCode.Double:
                case System.TypeCode.Decimal:
                case System.TypeCode.DateTime:
                case System.TypeCode.String:
                    // Enums also pass through here, and Convert.ToString yields the member name.
                    // An int-based enum value Red is stored as "Red" with TypeCode Int32, and a
                    // double 3.5 is stored as "3.5".
                    StringValue = Convert.ToString(obj, CultureInfo.InvariantCulture);
                    break;
                case System.TypeCode.Object:
                    // Guid reports TypeCode.Object, so it gets its own case. Every other object
                    // type leaves StringValue null.
                    if (valueType == typeof(Guid) || valueType == typeof(Guid?))
                    {
                        StringValue = obj.ToString();
                    }
                    break;
            }
        }
        [DataMember(Order = 10)] public string StringValue { get; set; }
        [DataMember(Order = 20)] public TypeCode? TypeCode { get; set; }
        [DataMember(Order = 30)] public string TypeName { get; set; }
        [DataMember(Order = 40)] public bool IsEnum { get; set; }
        [IgnoreDataMember]
        [XmlIgnore]
        [JsonIgnore]
        // not serialized to reduce serialization noise
        public object Value => GetValue();
        /// <summary>
        /// Returns null when StringValue or TypeCode is missing. After that the branches run in
        /// order: Guid, enums, DateTime, Double, and then Convert.ChangeType for the rest, for
        /// example "42" with Int32 gives 42.
        /// </summary>
        public object GetValue()
        {
            // handle nulls / default values (emulates no explicit null storage)
            if (StringValue == null || !TypeCode.HasValue) return null;


            // if object serialize to string and back
            if (TypeCode == System.TypeCode.Object)
            {
                if (TypeName == typeof(Guid).FullName || TypeName == typeof(Guid?).FullName)
                {
                    return Guid.Parse(StringValue);
                }
            }

            // handle enums
            if (TypeCode.Value == System.TypeCode.Int32 && IsEnum)
            {
                // Rebuilds the enum member from its stored name, ignoring case. If GetType finds
                // no such type, Enum.Parse receives null and throws.
                return Enum.Parse(GetType(TypeName), StringValue, true);
            }

            // other enums are stored by member name and come back as their numeric type
            if (IsEnum)
            {
                // An enum backed by byte and stored as "Low" is parsed to the member and then
                // converted, so it comes back as a byte, not as the enum.
                return Convert.ChangeType(Enum.Parse(GetType(TypeName), StringValue, true),
                    typeCode: TypeCode.Value,
                    provider: CultureInfo.InvariantCulture);
            }

            // handle specialized types to preserve serialization literal string results
            if (TypeCode == System.TypeCode.DateTime)
            {
                // assume that any string result is datetime and assume UTC timezone
                if (DateTime.TryParse(
                    s: StringValue,
                    provider: CultureInfo.InvariantCulture,
                    styles: DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal,
                    result: out DateTime value)) return value;

                // cultural format issues?
                if (DateTime.TryParse(
                    s: StringValue,
                    provider: CultureInfo.GetCultureInfo("de-DE"),
                    styles: DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal,
                    out value)) return value;

                // SQLite format only (other FoxPro etc.)
                if (StringValue.Length == 8 &&
                    DateTime.TryParseExact(
                        s: StringValue,
                        format: "yyyyMMdd",
                        provider: CultureInfo.InvariantCulture,
                        style: DateTimeStyles.None,
                        out value)) return value;

                // FoxPro format doesn't exact match and also requires the timezone, SQLite (no timezone)
                if (StringValue.Length == 14 &&
                    DateTime.TryParseExact(
                        s: StringValue,
                        format: "yyyyMMddHHmmss",
                        provider: CultureInfo.InvariantCulture,
                        style: DateTimeStyles.None,
                        out value)) return value;

                // This line is reached only when all four parses fail: invariant text,
                // German-culture text, eight-digit yyyyMMdd, and fourteen-digit yyyyMMddHHmmss.
                // Unreadable dates become DateTime.MinValue instead of throwing. The first two
                // parses give Kind Utc and the exact formats give Unspecified.
                return DateTime.MinValue;
            }

            if (TypeCode == System.TypeCode.Double)
            {
                // Parses with the invariant culture, which matches how the constructor wrote the
                // value. Malformed text throws FormatException.
                return Double.Parse(StringValue, CultureInfo.InvariantCulture);
            }

            // handle all other values
            return Convert.ChangeType(StringValue,
                typeCode: TypeCode.Value,
                provider: CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The cast needs the runtime type of GetValue's result. An enum with a non-Int32 base
        /// comes back as its number, so asking for the enum type fails.
        /// </summary>
        public T GetValue<T>()
        {
            object value = GetValue();
            if (value == null) return default;

            return (T)value;
        }

        /// <summary>
        /// Type.GetType with a plain full name searches only the calling assembly and the core
        /// library. Enum types defined elsewhere are found by scanning every loaded assembly, and
        /// the method returns null if none defines the name.
        /// </summary>
        static Type GetType(string typeName)
        {
            var type = Type.GetType(typeName);
            if (type != null)
                return type;

            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = a.GetType(typeName);
                if (type != null)
                    return type;
            }

            return null;
        }
    }
}
