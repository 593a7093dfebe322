using System;
using System.Collections.Generic;
using System.Linq;

namespace ScriptingToolsAndUtilities.Models.CompilerMessages;

/// <summary>
/// Helper methods for classifying compiler messages.
/// </summary>
public static class CompilerMessagesHelper
{
    /// <summary>
    /// The nullable-related error numbers.
    /// </summary>
    private static readonly HashSet<string> NullableRelatedErrorNumbers = 
    [
        "CS8602",
        "CS8625",
        "CS8618",
        "CS8603",
        "CS8600",
        "CS8629",
        "CS8601",
        "CS8604"
    ];
    
    /// <summary>
    /// Indicates whether the specified compiler message is a nullable-related warning.
    /// </summary>
    /// <param name="compilerMessage">The compiler message to check.</param>
    /// <returns><see langword="true"/> if the message's error number is one of the nullable-related error numbers; otherwise, <see langword="false"/>.</returns>
    public static bool IsNullableRelatedWarning(CompilerMessageBase compilerMessage)
    {
        // ErrorNumber is checked for null first because HashSet.Contains would treat null as a
        // lookup value, and a missing code must count as not nullable-related.
        return compilerMessage.ErrorNumber != null && NullableRelatedErrorNumbers.Contains(compilerMessage.ErrorNumber);
    }
}
