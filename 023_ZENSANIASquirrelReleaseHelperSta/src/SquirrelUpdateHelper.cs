/*
 * Drives an external Update.exe located one folder above the working directory. Each public method
 * first checks that the executable, the packages folder and the RELEASES file exist, then runs the
 * executable with the quoted releases address. CheckForUpdate scans the executable's output for a
 * JSON line holding the current and future versions. Update and UpdateWithProgress call it first
 * and start the real update only when a newer version is reported, treating exit code zero as
 * success; UpdateWithProgress does this on a background task and reports through callbacks.
 */
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.SquirrelReleaseHelperStandard.Helper;
using ZENSANIA.SquirrelReleaseHelperStandard.Model;

namespace ZENSANIA.SquirrelReleaseHelperStandard;

public class SquirrelUpdateHelper
{
    /// <summary>
    /// These relative paths resolve against the process working directory.
    /// </summary>
    public string PathToUpdateExe { get; } = @"..\Update.exe";

    public string PathToPackages { get; } = @"..\packages";

    public string PathToReleasesFile { get; } = @"..\packages\RELEASES";

    public string ReleasesAdress { get; }

    /// <summary>
    /// Built on each access, so the address is always passed through QuoteArgument.
    /// </summary>
    string _checkForUpdateArg => $"--checkForUpdate={QuoteArgument(ReleasesAdress)}";
    string _updateArg => $"--update={QuoteArgument(ReleasesAdress)}";

    public SquirrelUpdateHelper(string releasesAdress)
    {
        ReleasesAdress = releasesAdress;
    }

    /// <summary>
    /// Wraps the value in double quotes so the receiving process reads it as one argument.
    /// Backslashes are held back and doubled only where they precede a quote or the closing quote,
    /// and each embedded quote is escaped. Null becomes an empty quoted string.
    /// </summary>
    static string QuoteArgument(string value)
    {
        var sb = new StringBuilder("\"");
        int backslashes = 0;
        foreach (char c in value ?? string.Empty)
        {
            if (c == '\\')
            {
                backslashes++;
                continue;
            }
            // Example: for a\"b, the one pending backslash before the quote becomes three, giving
            // a\\\"b; before an ordinary character, held backslashes are written unchanged.
            sb.Append('\\', c == '"' ? backslashes * 2 + 1 : backslashes);
            backslashes = 0;
            sb.Append(c);
        }
        // Trailing backslashes are doubled so they do not escape the closing quote, e.g. C:\dir\
        // becomes "C:\dir\\".
        sb.Append('\\', backslashes * 2);
        sb.Append('"');
        return sb.ToString();
    }

    /// <summary>
    /// Checks if there is an update to be applied. 
    /// </summary>
    public OperationResult CheckForUpdate(out CheckUpdateReturnParameter returnParameter)
    {
        // Stays null on every failure path, so callers must check the result before using it.
        returnParameter = null;

        if (!File.Exists(PathToUpdateExe))
            return new OperationResult(false, $"Update.exe not found ({PathToUpdateExe})");

        if (!Directory.Exists(PathToPackages))
            return new OperationResult(false, $"Packages folder not found ({PathToPackages})");

        if (!File.Exists(PathToReleasesFile))
            return new OperationResult(false, $"Releases file not found ({PathToReleasesFile})");


        Process process = new Process();
        process.StartInfo.FileName = PathToUpdateExe;
        process.StartInfo.Arguments = _checkForUpdateArg;
        // Shell execution must be off for standard output to be redirected.
        process.StartInfo.UseShellExecute = false;
        process.StartInfo.RedirectStandardOutput = true;

        using (Process exeProcess = process)
        {
            exeProcess.Start();

            StreamReader sr = exeProcess.StandardOutput;
            // Non-JSON lines are skipped; the first line that parses returns at once.
            while (!sr.EndOfStream)
            {
                //Output should come as JSON
                var readJsonResult = sr.ReadLine().TryDeserializeJson(out CheckUpdateReturnParameter returnPar);
                if (readJsonResult)
                {
                    returnParameter = returnPar;
                    return new OperationResult();
                }
            }
            exeProcess.WaitForExit();

            // Reached only when the output ended without any parsable JSON line.
            return new OperationResult(false, "No result from update.exe");
        }
    }

    /// <summary>
    /// Applies an update from local file system or address location. If no update is available the process will include a check and return immediately. 
    /// </summary>
    /// <returns>The proces of updating the version.</returns>
    public OperationResult Update()
    {
        if (!File.Exists(PathToUpdateExe))
            return new OperationResult(false, $"Update.exe not found ({PathToUpdateExe})");

        if (!Directory.Exists(PathToPackages))
            return new OperationResult(false, $"Packages folder not found ({PathToPackages})");

        if (!File.Exists(PathToReleasesFile))
            return new OperationResult(false, $"Releases file not found ({PathToReleasesFile})");


        // A successful check always assigns returnParameter, which the next test relies on.
        var checkResult = CheckForUpdate(out CheckUpdateReturnParameter returnParameter);
        if (!checkResult.Successful)
            return checkResult;


        if (!returnParameter.NewVersionAvailable)
            return new OperationResult(false, $"No new version available");


        Process process = new Process();
        process.StartInfo.FileName = PathToUpdateExe;
        process.StartInfo.Arguments = _updateArg;
        process.StartInfo.UseShellExecute = false;
        process.StartInfo.RedirectStandardOutput = true;

        using (Process exeProcess = process)
        {
            exeProcess.Start();

            exeProcess.WaitForExit();

            // Only the exit code decides the result; the redirected output is not read.
            if (exeProcess.ExitCode == 0)
                return new OperationResult();
            else
                return new OperationResult(false, "Retuncode from update.exe was not 0");
        }
    }

    public void UpdateWithProgress(System.Action<UpdateProgress> progress, System.Action<OperationResult> finished)
    {
        // Everything runs on a task, so the method returns before any check is done. Both
        // callbacks are invoked off the caller's thread.
        Task.Factory.StartNew(() =>
        {
            if (!File.Exists(PathToUpdateExe))
            {
                finished.Invoke(new OperationResult(false, "Update.exe not found"));
                return;
            }

            if (!Directory.Exists(PathToPackages))
            {
                finished.Invoke(new OperationResult(false, $"Packages folder not found ({PathToPackages})"));
                return;
            }

            if (!File.Exists(PathToReleasesFile))
            {
                finished.Invoke(new OperationResult(false, $"Releases file not found ({PathToReleasesFile})"));
                return;
            }


            var checkResult = CheckForUpdate(out CheckUpdateReturnParameter returnParameter);
            if (!checkResult.Successful)
            {
                finished.Invoke(checkResult);
                return;

            }


            if (!returnParameter.NewVersionAvailable)
            {
                finished.Invoke(new OperationResult(false, $"No new version available"));
                return;
            }


            Process process = new Process();
            process.StartInfo.FileName = PathToUpdateExe;
            process.StartInfo.Arguments = _updateArg;
            process.StartInfo.UseShellExecute = false;
            process.StartInfo.RedirectStandardOutput = true;

            using (Process exeProcess = process)
            {
                // Each output line becomes a progress item: a line such as 42 gives Progress 42,
                // while other text gives a null Progress with the raw line as Message. The
                // end-of-stream event arrives with null Data, producing an item with both fields
                // null.
                exeProcess.OutputDataReceived += (sender, args) =>
                    progress.Invoke(new UpdateProgress { Progress = int.TryParse(args.Data, out int tmp) ? tmp : null, Message = args.Data });

                exeProcess.Start();
                // Asynchronous reading must begin after Start. The parameterless WaitForExit also
                // waits for the output to drain, so progress calls finish before finished is
                // invoked.
                exeProcess.BeginOutputReadLine();
                exeProcess.WaitForExit();

                if (exeProcess.ExitCode == 0)
                    finished.Invoke(new OperationResult());
                else
                    finished.Invoke(new OperationResult(false, "Retuncode from update.exe was not 0"));
            }
        });

    }
}
