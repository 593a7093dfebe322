namespace ScriptingToolsAndUtilities.Models.CompilerMessages;


/// <summary>
/// Types of messages that can be produced during script compilation.
/// </summary>
public enum CompilerMessageType
{
    /// <summary>
    /// Error message indicating a compilation failure.
    /// </summary>
    Error,
    /// <summary>
    /// Warning message indicating a potential issue that may not prevent compilation.
    /// </summary>
    Warning,
    /// <summary>
    /// Nullable warning that indicates a null reference issue related to C#/.NET Nullable Reference Types.
    /// </summary>
    NullableWarning
}
