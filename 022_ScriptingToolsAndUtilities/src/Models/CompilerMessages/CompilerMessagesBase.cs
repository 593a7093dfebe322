using PrismCompatibility;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

namespace ScriptingToolsAndUtilities.Models.CompilerMessages;

/// <summary>
/// Represents the result of compiling C# script code. It contains any compiler messages (errors and warnings) that were encountered during the compilation process,
/// as well as the location of the compiled assembly.
/// </summary>
[DataContract]
public class CompilerMessagesBase : BindableBase
{

    /// <summary>
    /// Gets or sets the location of the assembly produced by compiling the C# script.
    /// </summary>
    [DataMember]
    public string? AssemblyLocation { get; set; }

    /// <summary>
    /// Represents the collection of compiler messages (e.g., errors, warnings) generated during script compilation.
    /// </summary>
    /// <remarks>This property holds the list of messages that provide information about the compilation process,
    /// including any issues encountered. Developers can use this collection to analyze compilation outcomes and
    /// troubleshoot errors in their C# scripts.</remarks>
    [DataMember]
    public List<CompilerMessageBase> Messages { get; set; } = [];

    /// <summary>
    /// Returns a string representation of the output from compilation of a C# script. It returns each error and/or warning on its own line.
    /// </summary>
    public override string ToString()
    {
        StringBuilder sb = new();

        foreach (CompilerMessageBase cm in Messages)
        {
            // AppendLine adds a line break after every message, including the last, so the result
            // ends with a newline, and an empty list gives an empty string.
            sb.AppendLine(cm.ToString());
        }

        return sb.ToString();
    }

    /// <summary>
    /// Filters the output for error output of a C# script.
    /// </summary>
    /// <returns>
    /// CompilerMessagesBase object only containing messages of type CompilerMessageType.Error.
    /// </returns>
    public CompilerMessagesBase Errors()
    {
        CompilerMessagesBase messages = new();

        // The new object shares the same message instances, not copies, and AssemblyLocation is
        // left null on the result.
        messages.Messages.AddRange(Messages.Where(x => x.Type == CompilerMessageType.Error));

        return messages;
    }

    /// <summary>
    /// Filters the output for nullable-related warnings in the CompilerMessages.
    /// </summary>
    /// <returns>
    /// CompilerMessages object only containing messages of type CompilerMessageType.Warning which are nullable-related based on specific warning codes.
    /// </returns>
    public CompilerMessagesBase NullableRelatedWarnings()
    {
        CompilerMessagesBase messages = new();

        // Only Warning-type messages are tested against the nullable code set, so an Error
        // carrying one of those codes stays out. Messages typed NullableWarning match neither this
        // filter nor Warnings().
        messages.Messages.AddRange(Messages.Where(x => x.Type == CompilerMessageType.Warning && CompilerMessagesHelper.IsNullableRelatedWarning(x)));

        return messages;
    }

    /// <summary>
    /// Indicates whether the compilation completed without errors.
    /// </summary>
    /// <returns><see langword="true"/> if no message is of type CompilerMessageType.Error; otherwise, <see langword="false"/>.</returns>
    public bool Successful()
    {
        // Count scans the whole list, so this is always a full pass over Messages. An empty
        // Messages list counts as a success, and only Error messages decide the outcome, so
        // warnings never fail a build.
        return Messages.Count(x => x.Type == CompilerMessageType.Error) == 0;
    }

    /// <summary>
    /// Filters the output for warning output of a C# script.
    /// </summary>
    /// <returns>
    /// A CompilerMessages object only containing messages of type CompilerMessageType.Warning.
    /// </returns>
    public CompilerMessagesBase Warnings()
    {
        CompilerMessagesBase messages = new();

        messages.Messages.AddRange(Messages.Where(x => x.Type == CompilerMessageType.Warning));

        return messages;
    }

    /// <summary>
    /// Filters the output for warnings (except nullable-related warnings) of a C# script.
    /// </summary>
    /// <returns>
    /// A CompilerMessages object only containing messages of type CompilerMessageType.Warning which are not nullable-related warnings.
    /// </returns>
    public CompilerMessagesBase WarningsExceptNullableWarnings()
    {
        CompilerMessagesBase messages = new();

        // This is the exact complement of NullableRelatedWarnings within Warning-type messages, so
        // the two results together always equal Warnings().
        messages.Messages.AddRange(Messages.Where(x => x.Type == CompilerMessageType.Warning && CompilerMessagesHelper.IsNullableRelatedWarning(x) == false));

        return messages;
    }
}
