/*
 * Holds the outcome of one compilation: the success flag, the compiler messages and the loaded
 * assembly, which may be null. Only Success can be changed after construction.
 */
using System.Reflection;
using System.Reflection.Metadata;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.Loader;

namespace ScriptingToolsAndUtilities.Models.CompilerMessages;

public class CompilationResult
{
    #region public Properties

    public Assembly? Assembly { get; }

    public CompilerMessagesBase CompilerMessages { get; }

    public bool Success { get; set; }

    #endregion public Properties

    #region public Methods

    public CompilationResult(bool success, CompilerMessagesBase compilerMessages, Assembly? assembly)
    {
        Success = success;
        Assembly = assembly;
        CompilerMessages = compilerMessages;
    }

    #endregion public Methods
}
