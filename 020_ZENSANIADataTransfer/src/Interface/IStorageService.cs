/*
 * Async key-value storage contract for class-typed items, with pattern-based removal.
 */
using System;
using System.Threading.Tasks;

namespace ZENSANIA.DataTransfer.Interface
{
    public interface IStorageService
    {
        /// <summary>
        /// The optional onCacheMiss factory defaults to null.
        /// </summary>
        Task<T> GetItem<T>(string key, Func<Task<T>> onCacheMiss = null) where T : class;

        Task Initialize();

        Task RemoveItem(string key, StringCompareType compareType = StringCompareType.Exact);

        Task SetItem<T>(string key, T value) where T : class;
    }

    /// <summary>
    /// Match modes for RemoveItem; Exact is zero, so it is the default.
    /// </summary>
    public enum StringCompareType
    {
        Exact = 0,
        Contains = 10,
        StartsWith = 20
    }
}
