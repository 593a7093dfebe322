/*
 * Builds QueryInclude records that describe how a source entity links through an id property to
 * related data held in a Guid-keyed dictionary. CreateCustom wraps a dictionary the caller has
 * already built. CreateSingle queries the related rows itself. It loads only destination rows
 * whose id appears among the source query's ids, then keys them by their Guid. Property names come
 * from the selector lambdas through GetMemberName. The PropertyInfo values are resolved on
 * TSource.
 */
using ZENSANIA.BasicHelpers.Extensions;
using ZENSANIA.EntityHelpers.Extensions;
using ZENSANIA.DataTransfer.Interface;
using ZENSANIA.DataTransfer.DTO.DynamicQuery;
using Microsoft.EntityFrameworkCore;
using System.Data;
using System.Linq.Expressions;
using Model = ZENSANIA.EntityHelpers.Model;
using static ZENSANIA.BasicHelpers.Extensions.DynamicExtensions;

namespace ZENSANIA.EntityHelpers.Model
{

    public class QueryInclude : QueryIncludeBase
    {
        /// <summary>
        /// Creates QueryInclude information
        /// </summary>
        /// <typeparam name="TSource"></typeparam>
        /// <typeparam name="TResult"></typeparam>
        /// <typeparam name="TSourceID"></typeparam>
        /// <param name="query"></param>
        /// <param name="idSelector"></param>
        /// <param name="destinationSelector"></param>
        /// <param name="data"></param>
        /// <returns></returns>

        static public async Task<QueryInclude> CreateCustom<TSource, TResult, TSourceID>(IQueryable<TSource> query, Expression<Func<TSource, TSourceID>> idSelector, Expression<Func<TSource, TResult>> destinationSelector,
            Dictionary<Guid, object> data)
        {
            // No query runs here. The caller's dictionary is stored as given, and
            // DestinationIDPropertyName is left unset.
            return await Task.FromResult(new Model.QueryInclude()
            {
                IDPropertyName = GetMemberName(idSelector.Body),
                IDPropertyInfo = typeof(TSource).GetProperty(GetMemberName(idSelector.Body)),
                DestinationPropertyName = GetMemberName(destinationSelector.Body),
                DestinationPropertyInfo = typeof(TSource).GetProperty(GetMemberName(destinationSelector.Body)),
                Dictionary = data
            });
        }

        /// <summary>
        /// Creates QueryInclude information
        /// </summary>
        /// <typeparam name="TSource"></typeparam>
        /// <typeparam name="TResult"></typeparam>
        /// <typeparam name="TSourceID"></typeparam>
        /// <param name="query"></param>
        /// <param name="idSelector"></param>
        /// <param name="destinationSelector"></param>
        /// <param name="destinationQuery"></param>
        /// <param name="destinationIDSelector"></param>
        /// <returns></returns>
        public static async Task<QueryInclude> CreateSingle<TSource, TResult, TSourceID>(IQueryable<TSource> query,
            Expression<Func<TSource, TSourceID>> idSelector,
            Expression<Func<TSource, TResult>> destinationSelector,
            IQueryable<TResult> destinationQuery,
            Expression<Func<TResult, Guid>> destinationIDSelector
            ) where TResult : class
        {

            // Passes a null predicate, so the overload below loads whole destination entities
            // through ToListAsync.
            return await CreateSingle<TSource, TResult, TSourceID, object>(query, idSelector, destinationSelector, destinationQuery, destinationIDSelector, null);
        }
        /// <summary>
        /// Creates QueryInclude information
        /// </summary>
        /// <typeparam name="TSource"></typeparam>
        /// <typeparam name="TResult"></typeparam>
        /// <typeparam name="TSourceID"></typeparam>
        /// <typeparam name="TSelector"></typeparam>
        /// <param name="query"></param>
        /// <param name="idSelector"></param>
        /// <param name="destinationSelector"></param>
        /// <param name="destinationQuery"></param>
        /// <param name="destinationIDSelector"></param>
        /// <param name="destinationRedicate"></param>
        /// <returns></returns>
        public static async Task<QueryInclude> CreateSingle<TSource, TResult, TSourceID, TSelector>(IQueryable<TSource> query,
            Expression<Func<TSource, TSourceID>> idSelector,
            Expression<Func<TSource, TResult>> destinationSelector,
            IQueryable<TResult> destinationQuery,
            Expression<Func<TResult, Guid>> destinationIDSelector,
            Expression<Func<TResult, TSelector>> destinationRedicate
            ) where TResult : class
        {

            #region to support list of Guid or Guid? as type :

            // Only Guid or Guid? source ids are accepted. Any other id type throws before a query
            // is built.
            if (typeof(TSourceID) != typeof(Guid) && typeof(TSourceID) != typeof(Guid?)) { throw new Exception("Only Guid is supported for now"); }
            var newIdSelector = Expression.Lambda<Func<TSource, TSourceID>>(Expression.Convert(idSelector.Body, typeof(TSourceID)), idSelector.Parameters);
            var parameter = Expression.Parameter(typeof(TResult), "x");
            // Takes the first Enumerable method named Contains with two parameters, then closes it
            // over TSourceID. The call passes an IQueryable, which it accepts as an IEnumerable.
            var containsMethod = typeof(Enumerable).GetMethods().First(x => x.Name == "Contains" && x.GetParameters().Length == 2)
                           .MakeGenericMethod(typeof(TSourceID));
            // Builds x => query.Select(idSelector).Contains((TSourceID)x.DestId). The source ids
            // stay a subquery inside the destination filter instead of being loaded first. The
            // destination id is converted to TSourceID so that a Guid id can be compared with
            // Guid? source ids. Example: if the source ids are {A, B} and the destinations are A,
            // B and C, only A and B are kept.
            var containsExpression = Expression.Lambda<Func<TResult, bool>>(
                Expression.Call(
                    null,
                    containsMethod,
                    Expression.Call(typeof(Queryable), "Select", new Type[] { query.ElementType, typeof(TSourceID) }, query.Expression, Expression.Quote(newIdSelector)
                    ),
                    Expression.Convert(
                        Expression.Property(parameter, GetMemberName(destinationIDSelector.Body)),
                       typeof(TSourceID))), parameter);

            #endregion


            List<TResult> destinationDataList;
            if (destinationRedicate != null)
            {
                // When a selector is given, ToListWithSelectAsync loads the filtered rows using
                // that selector.
                destinationDataList = await destinationQuery.Where(containsExpression).ToListWithSelectAsync(destinationRedicate);
            }
            else
            {
                destinationDataList = await destinationQuery.Where(containsExpression).ToListAsync();
            }
            // The dictionary is keyed by the Guid each loaded row yields through
            // destinationIDSelector. ToDictionary throws if two loaded rows share an id, and the
            // query can return no rows, which gives an empty dictionary.
            return new Model.QueryInclude()
            {
                IDPropertyName = GetMemberName(idSelector.Body),
                IDPropertyInfo = typeof(TSource).GetProperty(GetMemberName(idSelector.Body)),
                DestinationPropertyName = GetMemberName(destinationSelector.Body),
                DestinationPropertyInfo = typeof(TSource).GetProperty(GetMemberName(destinationSelector.Body)),
                DestinationIDPropertyName = GetMemberName(destinationIDSelector.Body),
                Dictionary = destinationDataList.ToDictionary(x => destinationIDSelector.Compile().Invoke(x), x => x as object)
            };
        }
    }
}
