/*
 * Two ways to break object cycles in loaded Entity Framework graphs, by setting navigation
 * properties to null using the DbContext model. The list version takes the properties that
 * GetIncludedProperties reports for the query and, on each loaded value of those properties,
 * clears every navigation of the related entity type. The single-entity version clears every
 * navigation declared for T itself. Both change the objects in place and return nothing.
 */
using System.Dynamic;
using ZENSANIA.BasicHelpers.Extensions;
using Microsoft.EntityFrameworkCore.Metadata.Conventions;
using Microsoft.EntityFrameworkCore;

namespace ZENSANIA.EntityHelpers.Extensions
{
    public static class ResolveReferenceLoopExtensions
    {
        public static void ResolveReferenceLoop<T>(this IList<T> entityList, IQueryable<T> queryable, DbContext context)
        {
            if (!entityList.HasItems()) return;
            // Nothing is done when the query reports no included properties.
            var propertyInfos = queryable.GetIncludedProperties<T>();
            if (!propertyInfos.HasItems()) { return; }
            #region logic : find first column having relation to writen column - write loop and set property to null
            foreach (var propertyInfo in propertyInfos)
            {
                Func<T, object> getValue = x => propertyInfo?.GetValue(x);

                Microsoft.EntityFrameworkCore.Metadata.IEntityType? entityType;
                Type? type;

                type = propertyInfo.PropertyType;
                // For a collection such as List<Order>, the element type Order is used to look up
                // navigations. A type with two generic arguments makes Single throw.
                if (propertyInfo.PropertyType.GetGenericArguments().Length > 0) type = propertyInfo.PropertyType.GetGenericArguments().Single();
                // FindEntityType returns null for a type outside the model. The name list then
                // stays empty and nothing is cleared for this property.
                entityType = context.Model.FindEntityType(type);

                List<string> navigationNames = new();
                var childnavigations = entityType?.GetNavigations().ToList();
                if (childnavigations != null && childnavigations.Count > 0) navigationNames.AddRange(childnavigations.Select(x => x.Name));
                var skipnavigation = entityType?.GetSkipNavigations().ToList();
                if (skipnavigation.HasItems()) navigationNames.AddRange(skipnavigation.Select(x => x.Name));

                // Navigations are matched to CLR properties by name only, so a navigation with no
                // public property of that name is skipped.
                var properties = type.GetProperties().ToList().Where(y => navigationNames?.Contains(y.Name) == true).ToList();

                // For example, in Order.Customer with Customer.Orders, each Customer has Orders
                // set to null, which cuts the loop back to Order.
                foreach (object propValue in entityList.Select(getValue))
                {
                    if (propValue != null)
                    {
                        /*if one to many : propvalue will receive a collection of T instead of T and loop will apply to each item of the collection*/
                        if (propValue is System.Collections.IEnumerable list)
                        {
                            foreach (var item in list)
                            {
                                foreach (var p in properties) p.SetValue(item, null);
                            }

                        }
                        else properties.ForEach(z => z.SetValue(propValue, null));
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Looks up the entity type by the static type T, so only navigations known for T are
        /// cleared, not those of a derived runtime type.
        /// </summary>
        public static void ResolveReferenceLoop<T>(this T entity, DbContext context)
        {
            if (entity == null) return;
            #region add query child columns name from both direction: (one to many) or (one to one)
            Microsoft.EntityFrameworkCore.Metadata.IEntityType? entityType = context.Model.FindEntityType(typeof(T));
            List<string> navigationNames = new();
            var childnavigations = entityType?.GetNavigations().ToList();
            if (childnavigations != null && childnavigations.Count > 0) navigationNames.AddRange(childnavigations.Select(x => x.Name));
            var skipnavigation = entityType?.GetSkipNavigations().ToList();
            if (skipnavigation is not null && skipnavigation.Count > 0 ) navigationNames.AddRange(skipnavigation.Select(x => x.Name));
            #endregion
            foreach (var y in typeof(T).GetProperties().ToList().Where(y => navigationNames?.Contains(y.Name) == true).ToList()) y.SetValue(entity, null);
        }

    }
}
