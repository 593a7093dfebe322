// ZENSANIA.BasicHelpers: missing from the repository; written from its callers in 015.
using System.Collections;
using System.Linq.Expressions;
using System.Reflection;
using ZENSANIA.DataTransfer.DTO.DynamicQuery;

namespace ZENSANIA.BasicHelpers.Extensions
{
    public static class DynamicExtensions
    {
        /// <summary>
        /// Returns the name of the member an expression reads (x.Name or (object)x.Name).
        /// </summary>
        public static string GetMemberName(Expression expression)
        {
            switch (expression)
            {
                case UnaryExpression unary:
                    return GetMemberName(unary.Operand);
                case MemberExpression member:
                    return member.Member.Name;
                default:
                    throw new ArgumentException($"Expression '{expression}' names no member", nameof(expression));
            }
        }

        /// <summary>
        /// Copies expando rows into a List of the given type; each key fills the writable property of the same name.
        /// </summary>
        public static IList ExpandoToNonAnonymousList(this List<object> expandos, Type type)
        {
            IList result = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(type));
            foreach (object expando in expandos)
            {
                object row = Activator.CreateInstance(type);
                foreach (KeyValuePair<string, object> pair in (IDictionary<string, object>)expando)
                {
                    PropertyInfo property = type.GetProperty(pair.Key);
                    if (property?.CanWrite == true) property.SetValue(row, pair.Value);
                }
                result.Add(row);
            }
            return result;
        }

        /// <summary>
        /// Sets each include's destination property from its dictionary by the row's Guid ID, then runs the post processors on every row.
        /// </summary>
        public static async Task AddIncludesToList<T>(this List<T> list, List<QueryIncludeBase> includes, List<QueryPostProcessor<T>> postProcessors)
        {
            if (!list.HasItems()) return;
            foreach (QueryIncludeBase include in includes ?? new List<QueryIncludeBase>())
            {
                PropertyInfo idProperty = include.IDPropertyInfo ?? typeof(T).GetProperty(include.IDPropertyName);
                PropertyInfo destinationProperty = include.DestinationPropertyInfo ?? typeof(T).GetProperty(include.DestinationPropertyName);
                foreach (T row in list)
                {
                    if (idProperty.GetValue(row) is Guid id && include.Dictionary.TryGetValue(id, out object value))
                    {
                        destinationProperty.SetValue(row, value);
                    }
                }
            }
            foreach (QueryPostProcessor<T> postProcessor in postProcessors ?? new List<QueryPostProcessor<T>>())
            {
                foreach (T row in list) await postProcessor.ProcessEntry(row);
            }
        }

        /// <summary>
        /// Lists the properties of T that the query includes through Include (lambda or dotted string); ThenInclude levels are not properties of T and are skipped.
        /// </summary>
        public static List<PropertyInfo> GetIncludedProperties<T>(this IQueryable<T> queryable)
        {
            List<PropertyInfo> result = new();
            Expression expression = queryable.Expression;
            while (expression is MethodCallExpression call)
            {
                if (call.Method.Name == "Include" && call.Arguments.Count == 2)
                {
                    string name = call.Arguments[1] switch
                    {
                        ConstantExpression { Value: string path } => path.Split('.')[0],
                        UnaryExpression { Operand: LambdaExpression lambda } => GetRootMemberName(lambda.Body),
                        LambdaExpression lambda => GetRootMemberName(lambda.Body),
                        _ => null
                    };
                    PropertyInfo property = name == null ? null : typeof(T).GetProperty(name);
                    if (property != null && !result.Contains(property)) result.Insert(0, property);
                }
                expression = call.Arguments.FirstOrDefault();
            }
            return result;
        }

        /// <summary>
        /// Name of the first member read from the lambda parameter (x.Items.Where(...) gives Items).
        /// </summary>
        private static string GetRootMemberName(Expression expression)
        {
            while (true)
            {
                switch (expression)
                {
                    case MemberExpression { Expression: ParameterExpression } member:
                        return member.Member.Name;
                    case MemberExpression member:
                        expression = member.Expression;
                        break;
                    case UnaryExpression unary:
                        expression = unary.Operand;
                        break;
                    case MethodCallExpression { Arguments.Count: > 0 } call:
                        expression = call.Object ?? call.Arguments[0];
                        break;
                    default:
                        return null;
                }
            }
        }
    }
}
