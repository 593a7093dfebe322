/*
 * Records which properties a query should return, as a list of member names read from a projection
 * lambda that creates an anonymous object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace ZENSANIA.DataTransfer.DTO.DynamicQuery
{
    [Serializable]
    [DataContract]
    public class PropertySelection
    {
        [DataMember(Order = 10)]
        public List<string> Properties { get; set; } = new List<string>();

        public static PropertySelection Create<T>(Expression<Func<T, object>> predicate)
        {
            // Only a bare new expression is accepted. A body such as x => x.Name, or one wrapped
            // in a conversion, throws ArgumentException.
            if (predicate.Body is not NewExpression newExpression)
            {
                throw new ArgumentException(
                    $"{nameof(predicate)} must be a {nameof(NewExpression)} (eg: x => new {{ x.Property1, x.Property2 }})");
            }

            // For x => new { x.Id, x.Name } this yields ["Id", "Name"]. A new expression without
            // member info leaves Properties null.
            var properties = newExpression.Members?.Select(x => x.Name)
                                          .ToList();

            return new PropertySelection { Properties = properties };
        }
    }
}
