/*
 * Defines the data-contract types passed between job creation and compilation: a list of jobs,
 * each job with its folder, id, name and parameters, and the return parameters a compilation
 * produces. JobSerializeHelper writes and reads these as JSON files.
 */
using System.Runtime.Serialization;

using ScriptingToolsAndUtilities.Models.CompilerMessages;

namespace ScriptingToolsAndUtilities.Models.ParameterClasses;

[DataContract]
public class CompileJobs
{
    public CompileJobs()
    {
        // Starting with an empty list lets callers Add jobs without a null check.
        Jobs = [];
    }

    [DataMember]
    public List<CompileJob> Jobs { get; set; }
}

[DataContract]
public class CompileJob
{
    [DataMember]
    public string? JobFolder { get; set; }

    [DataMember]
    public Guid JobId { get; set; }

    [DataMember]
    public string Name { get; set; }

    [DataMember]
    public CompileParameters Parameters { get; set; }
}

[DataContract]
public class CompileJobResult
{
    [DataMember]
    public CompileReturnParameters CompileReturnParameters { get; set; }

    [DataMember]
    public Guid JobId { get; set; }
}

[DataContract]
public class CompileParameters
{
    [DataMember]
    public List<string> AdditionalImports { get; set; }

    [DataMember]
    public List<string> AdditionalUsings { get; set; }

    [DataMember]
    public string AssemblyName { get; set; }

    /// <summary>
    /// The only property in these types without [DataMember], so a serializer that follows the data
    /// contract leaves it out.
    /// </summary>
    public bool CompileInMemory { get; set; }

    [DataMember]
    public string? DynamicEntitiesFileName { get; set; }

    [DataMember]
    public List<string> ExternalImports { get; set; }

    [DataMember]
    public List<string> ExternalUsings { get; set; }

    [DataMember]
    public List<string> SnippedImports { get; set; }

    /// <summary>
    /// Starts as null rather than an empty list, so readers must check for null.
    /// </summary>
    [DataMember]
    public List<CompilerMessageBase>? GenerateSourceWarnings { get; set; } = null;

    [DataMember]
    public string SourceCode { get; set; }

    [DataMember]
    public string? ScriptName { get; set; } = null;

    [DataMember]
    public Guid? ScriptVersionId { get; set; } = null;
}

[DataContract]
public class CompileReturnParameters
{
    /// <summary>
    /// When both this and GeneratedPdb hold bytes, JobSerializeHelper writes them to files named by
    /// DllName and PdbName and clears them before saving the JSON.
    /// </summary>
    [DataMember]
    public byte[]? CompiledAssembly { get; set; }

    [DataMember]
    public CompilerMessagesBase CompilerMessages { get; set; }

    [DataMember]
    public string? DllName { get; set; }

    [DataMember]
    public byte[]? GeneratedPdb { get; set; }

    [DataMember]
    public string? PdbName { get; set; }

    [DataMember]
    public Guid? ScriptVersionId { get; set; }

    [DataMember]
    public bool Successful { get; set; }
}
