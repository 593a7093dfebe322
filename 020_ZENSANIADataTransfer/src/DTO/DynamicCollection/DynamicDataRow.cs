/*
 * Stores one row's named values in a dictionary and exposes them both as dynamic members and
 * through string-keyed lookups used by the collection's filter and sort code. Values are wrapped
 * with DynamicContextObject.CreateDynamic when written and unwrapped through UntypedValue when
 * read.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Runtime.Serialization;

namespace ZENSANIA.DataTransfer.DTO.DynamicCollection
{
    [Serializable]
    [DataContract]
    public class DynamicDataRow : DynamicObject
    {
        [DataMember]
        private IDictionary<string, DynamicContextObject> DynamicContext { get; set; } =
            new Dictionary<string, DynamicContextObject>();

        public override IEnumerable<string> GetDynamicMemberNames()
        {
            return DynamicContext?.Keys ?? new List<string>();
        }

        /// <summary>
        /// Returning false for an unknown name makes a dynamic read of that member fail at the call
        /// site instead of yielding null.
        /// </summary>
        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            result = null;
            if (!DynamicContext.TryGetValue(binder.Name, out DynamicContextObject resultAsDynamicContextObject))
                return false;

            result = resultAsDynamicContextObject?.UntypedValue;
            return true;
        }

        /// <summary>
        /// Setting an existing member overwrites its value.
        /// </summary>
        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            DynamicContext?[binder.Name] =
                DynamicContextObject.CreateDynamic(value);

            return true;
        }


        /// <summary>
        /// Unlike a dynamic member assignment, this keeps the first value: a second TryAdd for the
        /// same key returns false and changes nothing.
        /// </summary>
        public bool TryAdd(string key, object value)
        {
            if (DynamicContext.ContainsKey(key)) return false;

            DynamicContext?.Add(
                key,
                DynamicContextObject.CreateDynamic(value)
            );

            return true;
        }

        /// <summary>
        /// Returns null both for a missing name and for a stored null, so the caller cannot tell
        /// the two apart.
        /// </summary>
        public object GetMemberValue(string propertyName)
        {
            if (!DynamicContext.TryGetValue(propertyName, out DynamicContextObject dynamicContextObject))
                return null;

            return dynamicContextObject?.UntypedValue;
        }

        public T GetMemberValue<T>(string propertyName)
        {
            if (!DynamicContext.TryGetValue(propertyName, out DynamicContextObject dynamicContextObject))
                return default;

            object value = dynamicContextObject?.UntypedValue;
            // For value types this cast unboxes, so T must match the stored runtime type. A
            // missing or null value gives default(T), for example 0 for int.
            return value == null ? default(T) : (T)value;
        }
    }
}
