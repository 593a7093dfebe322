using System;
using System.Collections.Generic;
using ZENSANIA.DataTransfer.DTO.Common;

namespace ZENSANIA.DatabaseManager.Helper;

/// <summary>
///     Extension methods of the view models.
/// </summary>
public static class HelperExtensions
{
    /// <summary>
    ///     Runs the action for each item, in order.
    /// </summary>
    public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
    {
        foreach (T item in items)
            action(item);
    }

    /// <summary>
    ///     True when the operation succeeded; otherwise shows its message (and exception) and returns false.
    /// </summary>
    public static bool ValidateOperationResult(this OperationResult result)
    {
        if (result is { Successful: true })
            return true;

        string message = result == null ? "The operation returned no result." : result.ShortMessage + (result.GetException() is { } exception ? "\n" + exception.Message : string.Empty);
        DialogHelper.ShowError(message);
        return false;
    }
}
