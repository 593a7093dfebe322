/*
 * Stores compile jobs and their results as JSON in one folder per job under a work folder. SaveJob
 * names the folder from the prefix, job name and id, records it in JobFolder and writes
 * CompileJob.json, and ReadJobs finds such folders by prefix and loads them back.
 * SaveJobReturnParameters needs JobFolder set by one of those two, and ReadResults loads a result
 * file.
 */
using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.SerializeHelper.Serializers;

using ScriptingToolsAndUtilities.Models.ParameterClasses;

namespace ScriptingToolsAndUtilities;

public static class JobSerializeHelper
{
    public const string CompileJobInputFileName = "CompileJob.json";

    public const string CompileJobOutputFileName = "CompileJobResult.json";
    public const string CompileJobPrefix = "CompileJob_";

    public static CompileJobs ReadJobs(string inputFolder)
    {
        CompileJobs jobs = new();

        // Only subfolders whose names start with the prefix are read. A folder whose JSON fails to
        // deserialize is skipped without error, so the list can be shorter than the folder count.
        Directory.GetDirectories(inputFolder, $"{CompileJobPrefix}*").ToList().ForEach(
            (jobFolder) =>
            {
                Result<CompileJob> deserializationResult =
                    JsonSerializer.Deserialize<CompileJob>(Path.Combine(jobFolder, CompileJobInputFileName));
                if (deserializationResult.Successful)
                {
                    CompileJob job = deserializationResult.Value;
                    // Replaced with the folder actually found, so results are later written next
                    // to this job's input.
                    job.JobFolder = jobFolder;

                    jobs.Jobs.Add(job);
                }
            });

        return jobs;
    }

    public static CompileReturnParameters? ReadResults(string resultFile)
    {
        Result<CompileReturnParameters>? deserializationResult = JsonSerializer.Deserialize<CompileReturnParameters>(resultFile);
        // Gives null both when the deserializer returns null and when it reports failure.
        return deserializationResult?.Successful != true ? null : deserializationResult.Value;
    }

    public static string SaveJob(string workFolder, CompileJob job)
    {
        // For Name "Build" this is "CompileJob_Build_" plus the Guid text, which keeps jobs with
        // equal names apart.
        string jobFolder = Path.Combine(workFolder, $"{CompileJobPrefix}{job.Name}_{job.JobId.ToString()}");
        string jobFile = Path.Combine(jobFolder, CompileJobInputFileName);
        Directory.CreateDirectory(jobFolder);

        job.JobFolder = jobFolder;
        JsonSerializer.SerializeToFile(job, jobFile);
        return jobFile;
    }

    public static string SaveJobReturnParameters(CompileJob job, CompileReturnParameters jobResult)
    {
        if (string.IsNullOrEmpty(job.JobFolder))
        {
            throw new ArgumentException("JobFolder is null or empty");
        }

        string jobResultFile = Path.Combine(job.JobFolder, CompileJobOutputFileName);

        // Assembly und pdb wird nicht serialisiert
        if (jobResult.CompiledAssembly is { Length: > 0 } && jobResult.GeneratedPdb is { Length: > 0 })
        {
            // Runs only when both arrays hold bytes. Each file name must then be set, or
            // ArgumentException is thrown, for the pdb possibly after the dll is already written.
            File.WriteAllBytes(Path.Combine(job.JobFolder, jobResult.DllName ?? throw new ArgumentException("DllName is null or empty")), jobResult.CompiledAssembly);
            File.WriteAllBytes(Path.Combine(job.JobFolder, jobResult.PdbName ?? throw new ArgumentException("PdbName is null or empty")), jobResult.GeneratedPdb);

            // Clearing the arrays keeps the bytes out of the JSON, and this also changes the
            // caller's object.
            jobResult.CompiledAssembly = null;
            jobResult.GeneratedPdb = null;
        }

        JsonSerializer.SerializeToFile(jobResult, jobResultFile);
        return jobResultFile;
    }
}
