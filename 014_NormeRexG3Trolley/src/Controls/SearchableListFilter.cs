/*
 * A blank or whitespace filter matches everything. Otherwise the trimmed filter must occur in the
 * text, ignoring case, so " app " matches "Apple"; null text never matches.
 */
using System;

namespace NormeRex.G3.Trolley.Controls;

public static class SearchableListFilter
{
    public static bool MatchesContains(string? displayText, string? filter)
    {
        if (string.IsNullOrWhiteSpace(filter))
        {
            return true;
        }

        return displayText?.Contains(filter.Trim(), StringComparison.OrdinalIgnoreCase) ?? false;
    }
}
