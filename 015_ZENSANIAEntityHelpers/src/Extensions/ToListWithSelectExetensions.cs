/*
 * Runs an Entity Framework Core projection query, then turns each projected row back into a new
 * instance of the entity type by copying its properties by name through reflection. All three
 * methods follow the same steps: materialize the projection, pair each projected property with the
 * first same-named entity property, create one empty entity per row and copy the values over.
 * Entity properties left out of the projection keep their constructor defaults.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;

namespace ZENSANIA.EntityHelpers.Extensions
{
    public static class ToListWithSelectExetensions
    {
        /// <summary>
        /// Awaits EF Core's ToListAsync, so the queryable must come from a provider that supports
        /// async enumeration.
        /// </summary>
        public static async Task<List<TSource>> ToListWithSelectAsync<TSource, TResult>(this IQueryable<TSource> queryable, Expression<Func<TSource, TResult>> predicate) where TSource : class
        {
            List<TResult> selecteds = [.. await queryable.Select(predicate).ToListAsync()];
            List<TSource> result = new List<TSource>();
            PropertyInfo[] sourceProperties = typeof(TSource).GetProperties();
            // The map is built once per call, not per row. Each projected property is paired with
            // the first entity property of the same case-sensitive name, or with null. For
            // example, x => new { x.Id, Total = x.Price } fills Id, and Total is dropped because
            // the entity has no property of that name.
            List<(PropertyInfo Source, PropertyInfo? Destination)> propertyResults = [.. typeof(TResult).GetProperties().Select<PropertyInfo, (PropertyInfo Source, PropertyInfo? Destination)>(x => (x,
                sourceProperties.FirstOrDefault(y => y.Name == x.Name)))];
            foreach (TResult selected in selecteds)
            {
                // Activator.CreateInstance<TSource> needs a public parameterless constructor.
                TSource row = Activator.CreateInstance<TSource>();
                foreach ((PropertyInfo Source, PropertyInfo? Destination) in propertyResults)
                {
                    var sourceValue = Source.GetValue(selected);
                    // SetValue throws if the matched property has no setter or the value's type
                    // cannot be assigned to it.
                    Destination?.SetValue(row, sourceValue);
                }
                result.Add(row);
            }
            return result;
        }
        /// <summary>
        /// Synchronous counterpart with identical mapping.
        /// </summary>
        public static List<TSource> ToListWithSelect<TSource, TResult>(this IQueryable<TSource> queryable, Expression<Func<TSource, TResult>> predicate) where TSource : class
        {
            List<TResult> selecteds = [.. queryable.Select(predicate).ToList()];
            List<TSource> result = new List<TSource>();
            PropertyInfo[] sourceProperties = typeof(TSource).GetProperties();
            List<(PropertyInfo Source, PropertyInfo? Destination)> propertyResults = [.. typeof(TResult).GetProperties().Select(x => (x,
                sourceProperties.FirstOrDefault(y => y.Name == x.Name)))];
            foreach (TResult selected in selecteds)
            {
                TSource row = Activator.CreateInstance<TSource>();
                foreach ((PropertyInfo Source, PropertyInfo? Destination) in propertyResults)
                {
                    var sourceValue = Source.GetValue(selected);
                    Destination?.SetValue(row, sourceValue);
                }
                result.Add(row);
            }
            return result;
        }
        /// <summary>
        /// Rows are appended in enumeration order, so the result keeps the query's ordering.
        /// </summary>
        public static async Task<List<TSource>> ToListWithSelectAsync<TSource, TResult>(this IOrderedQueryable<TSource> queryable, Expression<Func<TSource, TResult>> predicate) where TSource : class
        {
            List<TResult> selecteds = [.. await queryable.Select(predicate).ToListAsync()];
            List<TSource> result = new List<TSource>();
            PropertyInfo[] sourceProperties = typeof(TSource).GetProperties();
            List<(PropertyInfo Source, PropertyInfo? Destination)> propertyResults = [.. typeof(TResult).GetProperties().Select<PropertyInfo, (PropertyInfo Source, PropertyInfo? Destination)>(x => (x,
                sourceProperties.FirstOrDefault(y => y.Name == x.Name)))];
            foreach (TResult selected in selecteds)
            {
                TSource row = Activator.CreateInstance<TSource>();
                foreach ((PropertyInfo Source, PropertyInfo? Destination) in propertyResults)
                {
                    var sourceValue = Source.GetValue(selected);
                    Destination?.SetValue(row, sourceValue);
                }
                result.Add(row);
            }
            return result;
        }
    }
}
