/*
 * Tests passing compile jobs between processes through folders on disk, and building the reference
 * list for custom script assemblies. SaveJob writes a job under a work folder and ReadJobs finds
 * it again. SaveJobReturnParameters then writes the result and the compiled files into the job's
 * own folder, and ReadResults reads that result file back. The import helpers resolve configured
 * assembly names to file paths and pick the newest versioned dll in a folder.
 */
#nullable enable
using ScriptingToolsAndUtilities;
using ScriptingToolsAndUtilities.Models.CompilerMessages;
using ScriptingToolsAndUtilities.Models.ParameterClasses;
using ZENSANIA.DataTransfer.Model.Scripts;

namespace Backend.Tests.Part022;

/// <summary>
/// Compile jobs handed between processes through job folders, and the reference list for custom assemblies.
/// </summary>
public class ScriptingToolsTests
{
    [Fact]
    public void CompileJob_RoundTripsThroughJobFolder()
    {
        string work = Path.Combine(Path.GetTempPath(), "compile-jobs-" + Guid.NewGuid().ToString("N"));
        try
        {
            var job = new CompileJob
            {
                JobId = Guid.NewGuid(),
                Name = "Price",
                Parameters = new CompileParameters { AssemblyName = "Price", SourceCode = "class A {}", AdditionalImports = ["x.dll"] },
            };
            // The job read back, not the original, is passed on below, because it carries the
            // JobFolder that receives the compiled files.
            JobSerializeHelper.SaveJob(work, job);

            CompileJob read = Assert.Single(JobSerializeHelper.ReadJobs(work).Jobs);
            Assert.Equal(job.JobId, read.JobId);
            Assert.Equal("class A {}", read.Parameters.SourceCode);
            Assert.Equal(["x.dll"], read.Parameters.AdditionalImports);

            var messages = new CompilerMessagesBase();
            messages.Messages.Add(new CompilerMessageBase { Type = CompilerMessageType.Error, ErrorNumber = "CS0103", MessageText = "missing" });
            var result = new CompileReturnParameters { DllName = "Price.dll", PdbName = "Price.pdb", CompiledAssembly = [1], GeneratedPdb = [2], CompilerMessages = messages };
            // Returns the path of the written result file, and the assembly bytes are written into
            // the job folder under DllName.
            string resultFile = JobSerializeHelper.SaveJobReturnParameters(read, result);

            CompileReturnParameters? readResult = JobSerializeHelper.ReadResults(resultFile);
            Assert.NotNull(readResult);
            // A single error message makes Successful return false.
            Assert.False(readResult!.CompilerMessages.Successful());
            Assert.Equal(new byte[] { 1 }, File.ReadAllBytes(Path.Combine(read.JobFolder!, "Price.dll")));
        }
        finally
        {
            if (Directory.Exists(work))
            {
                Directory.Delete(work, true);
            }
        }
    }

    [Fact]
    public void AddCustomImports_ResolvesSharedFrameworkAndRejectsMissingFiles()
    {
        var imports = new List<string>();
        var configuration = new ScriptConfiguration();
        // A shared-framework assembly name is resolved to a file path that exists.
        configuration.ExternalAssemblies.Add(new ExternalAssembly { AssemblyLocation = AssemblyLocation.MicrosoftNetCoreApp, AssemblyName = "System.Text.Json.dll" });

        ScriptingImportsHelper.AddCustomImports(imports, configuration);

        Assert.True(File.Exists(Assert.Single(imports)));
        configuration.ExternalAssemblies.Add(new ExternalAssembly { AssemblyLocation = AssemblyLocation.LocalFolder, AssemblyName = "Missing.Assembly.dll" });
        // A missing local assembly throws instead of being skipped.
        Assert.Throws<FileNotFoundException>(() => ScriptingImportsHelper.AddCustomImports(new List<string>(), configuration));
    }

    [Fact]
    public void GetNewestDllName_OrdersVersionsByNumber()
    {
        var folder = Directory.CreateTempSubdirectory("newestdll").FullName;
        File.WriteAllText(Path.Combine(folder, "Lib.9.1.dll"), "");
        // Versions compare as numbers: 10.0 is newer than 9.1, though it sorts first as text.
        File.WriteAllText(Path.Combine(folder, "Lib.10.0.dll"), "");

        Assert.Equal(Path.Combine(folder, "Lib.10.0.dll"), ScriptingImportsHelper.GetNewestDllName(folder, "Lib.*.dll"));
        Directory.Delete(folder, true);
    }
}
