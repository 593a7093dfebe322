namespace ZENSANIA.DevExpressGenericDialogs.Helper;

/// <summary>
///     A static helper for enums.
/// </summary>
public static class EnumHelper
{
    /// <summary>
    ///     Get the values of an enum.
    /// </summary>
    /// <typeparam name="T">The generic type to cast to.</typeparam>
    /// <returns>An enumerable of generic type.</returns>
    public static IEnumerable<T> GetValues<T>()
    {
        // Values come back in the order of their underlying numeric value, and T must be an enum
        // type or the call throws.
        return Enum.GetValues(typeof(T)).Cast<T>();
    }
}
