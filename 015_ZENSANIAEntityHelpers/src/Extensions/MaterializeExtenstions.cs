using ZENSANIA.BasicHelpers.Extensions;
using ZENSANIA.DataTransfer.Interface;
using ZENSANIA.DataTransfer.DTO.DynamicQuery;
using Microsoft.EntityFrameworkCore;
using System.Linq.Expressions;

namespace ZENSANIA.EntityHelpers.Extensions
{
    public static class MaterializeExtenstions
    {
        /// <summary>
        /// Converts the IQueryable to a list.
        /// </summary>
        /// <typeparam name="TSource"></typeparam>
        /// <param name="queryable"></param>
        public static async Task<List<TSource>> Materialize<TSource>(this IQueryable<TSource> queryable)
            where TSource : class
        {
            return await queryable.Materialize((List<string>?)null, null, null);
        }

        public static async Task<List<TSource>> Materialize<TSource>(this IQueryable<TSource> queryable, List<QueryPostProcessor<TSource>> postProcessors)
            where TSource : class
        {
            return await queryable.Materialize((List<string>?)null, null, postProcessors);
        }
        /// <summary>
        /// Converts the IQueryable to a list.
        /// </summary>
        /// <typeparam name="TSource"></typeparam>
        /// <param name="queryable"></param>
        /// <param name="includes"></param>
        public static async Task<List<TSource>> Materialize<TSource>(this IQueryable<TSource> queryable, 
            List<Model.QueryInclude>? includes, List<QueryPostProcessor<TSource>>? postProcessors = null)
            where TSource : class
        {
            return await queryable.Materialize((List<string>?)null, includes, postProcessors);
        }

        /// <summary>
        /// Converts the IQueryable to a list.  
        /// /// </summary>
        /// <typeparam name="TSource"></typeparam>
        /// <param name="queryable"></param>
        /// <param name="args"></param>
        /// <param name="includes"></param>
        /// 
        public static async Task<List<TSource>> Materialize<TSource>(this IQueryable<TSource> queryable, ISelectionQuery<TSource> args, 
            List<Model.QueryInclude>? includes = null, List<QueryPostProcessor<TSource>>? postProcessors = null)
            where TSource : class
        {
            return await queryable.Materialize(args?.PropertySelection?.Properties, includes, postProcessors);
        }

        /// <summary>
        /// Converts the IQueryable to a list.  
        /// </summary>
        /// <typeparam name="TSource"></typeparam>
        /// <param name="queryable"></param>
        /// <param name="args"></param>
        /// <param name="includes"></param>
        /// 
        public static async Task<List<TSource>> Materialize<TSource>(this IQueryable<TSource> queryable, PropertySelection args,
            List<Model.QueryInclude> ?includes = null, List<QueryPostProcessor<TSource>>? postProcessors = null)
            where TSource : class
        {
            return await queryable.Materialize(args?.Properties, includes, postProcessors);
        }
        /// <summary>
        /// Converts the IQueryable to a list.  
        /// </summary>
        /// <typeparam name="TSource"></typeparam>
        /// <param name="queryable"></param>
        /// <param name="args"></param>
        /// <param name="includes"></param>
        /// 
        public static async Task<List<TSource>> Materialize<TSource>(this IQueryable<TSource> queryable, 
            Expression<Func<TSource, object>> predicate, List<Model.QueryInclude>? includes = null, List<QueryPostProcessor<TSource>>? postProcessors = null)
            where TSource : class
        {
            // Only a new { ... } projection is accepted, because the selected column names are
            // read from the members of its constructor.
            if (predicate.Body is not NewExpression newExpr) throw new ArgumentException("predicate must be a NewExpression");
            // A projection with no members leaves the list null or empty, which falls through to a
            // full load below.
            List<string>? properties = newExpr.Members?.Select(x => x.Name).ToList();

            return await queryable.Materialize(properties, includes, postProcessors);
        }

        public static async Task<List<TSource>> Materialize<TSource>(this IQueryable<TSource> queryable, 
            List<string>? properties, List<Model.QueryInclude> ?includes, List<QueryPostProcessor<TSource>>? postProcessors)
            where TSource : class
        {

            List<TSource> returnList;
            // A null or empty property list, or one naming no property of TSource, loads whole
            // entities; otherwise only the named columns are read and copied into new TSource instances.
            if (!properties.HasItems() || !properties!.Any(p => typeof(TSource).GetProperty(p) is not null)) { returnList = await queryable.ToListAsync(); }
            else
            {
                var list = await queryable.ApplyPropertySelection(properties);
                // The projected rows are expando objects; they are turned back into TSource so
                // callers always get a List<TSource>.
                returnList = (List<TSource>)(object)list.ExpandoToNonAnonymousList(typeof(TSource));
            }

            // Includes and post processors run after loading, so they see the selected columns
            // only when a selection was made.
            await returnList.AddIncludesToList(includes?.Cast<QueryIncludeBase>().ToList(), postProcessors);
            return returnList;
        }


        private static async Task<List<object>> ApplyPropertySelection<TSource>(this IQueryable<TSource> queryable, List<string> properties)
        {
            // Names that are not properties of TSource are dropped silently instead of failing the
            // query.
            List<string> validProperties = properties
                .Where(p => typeof(TSource).GetProperty(p) is not null)
                .ToList();

            // When no name matches a property, the result is empty even when the query has rows.
            if (!validProperties.HasItems()) { return new List<object>(); }

            try // this method could fail when there are too many columns or columns with type ExpandoObject.  in that case we evaluate the data after query evaluation
            {
                var parameter = Expression.Parameter(typeof(TSource), "x");
#pragma warning disable CS0618 // Type or member is obsolete
                // Each selected column becomes a dictionary Add(name, (object)value) entry, so the
                // database returns only those columns per row.
                var bindings = validProperties.Select(propName =>
                {
                    var property = Expression.Property(parameter, propName);
                    return Expression.ElementInit(
                        typeof(Dictionary<string, object>).GetMethod("Add"),
                        Expression.Constant(propName),
                        Expression.Convert(property, typeof(object))
                    );
                });

                var selectLambda = Expression.Lambda<Func<TSource, Dictionary<string, object>>>(
                                        Expression.ListInit(
                                                Expression.New(typeof(Dictionary<string, object>)), bindings), 
                                                parameter
                );
#pragma warning restore CS0618 // Type or member is obsolete
                // The dictionaries are copied into expando objects so the result has the same
                // shape as the fallback path.
                return (await queryable.Select(selectLambda).ToListAsync()).Select(dict =>
                {
                    var expando = new System.Dynamic.ExpandoObject();
                    var expandoDict = (IDictionary<string, object>)expando;
                    foreach (var kv in dict)
                        expandoDict[kv.Key] = kv.Value;
                    return (object)expando;
                }).ToList();
            }
            catch //this method will fail when: sql property does not exist in the destination object (destination is expando).  in that case we evaluate the data after query evaluation
            {
                return (await queryable.ToListAsync()).Select(item =>
                {
                    var expando = new System.Dynamic.ExpandoObject();
                    var expandoDict = (IDictionary<string, object>)expando;
                    foreach (var propName in validProperties)
                    {
                        var prop = typeof(TSource).GetProperty(propName);
                        // A null value is stored under its name as well, so every row carries all
                        // the selected names.
                        expandoDict[propName] = prop?.GetValue(item);
                    }
                    return (object)expando;
                }).ToList();
            }
        }
    }


}
