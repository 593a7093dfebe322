/*
 * Entry point of a command-line tool. It parses the arguments into options and stores them through
 * ProgramVariables, then asks AnalyzeHelper for a usage report. It logs summary figures and the
 * generation time, then writes the report to a Brotli-compressed binary file. Each handled failure
 * logs and exits with -1, and a successful save exits with 0.
 */
using CommandLine;
using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.DataTransfer.DTO.UsingAnalyser;
using ZENSANIA.SerializeHelper.Model;
using ZENSANIA.SerializeHelper.Serializers;
using LBAnalyzer.Data;
using LBAnalyzer.Helper;
using NLog;
using NLog.Config;
using NLog.Targets;
using Stopwatch = System.Diagnostics.Stopwatch;

namespace LBAnalyzer
{
    internal class Program
    {
        private static void Main (string[] args)
        {
            try
            {
                // Starts as a failure, so the check below exits unless SetProgramVariables
                // replaces it.
                OperationResult parseResult = new(false, "Not parsed");
                ParserResult<CommandLineOptions> parsing = Parser.Default.ParseArguments<CommandLineOptions>(args);
                
                parsing.WithParsed(options =>
                {
                    // Fills ProgramVariables, which later lines read for the output directory and
                    // file name.
                    ProgramVariables.SetProgramVariables (options, out parseResult);
                });
                
                parsing.WithNotParsed(x =>
                {
                    // Each parse error becomes its own line in one log entry.
                    ProgramVariables.Logger.Error (string.Join('\n', x.ToList ()));
                    Environment.Exit(-1);
                });
                
                if(!parseResult.Successful)
                {
                    ProgramVariables.Logger.Error(parseResult.ShortMessage);
                    ProgramVariables.Logger.Error(parseResult.DetailedMessage);
                    Environment.Exit(-1);
                }
                
                AnalyzeHelper analyzeHelper = new ();
                
                // Measures only report generation; saving happens after the stopwatch stops.
                Stopwatch sw = new ();
                sw.Start();
                
                OperationResult result = analyzeHelper.GetReport(out LbUsingReport report);
                if(!result.Successful)
                {
                    ProgramVariables.Logger.Error(result.ExceptionDto?.Message);
                    ProgramVariables.Logger.Error(result.ShortMessage);
                    ProgramVariables.Logger.Error(result.DetailedMessage);
                    Environment.Exit(-1);
                }
                
                sw.Stop();
                
                ProgramVariables.Logger.Info($"Report from {report.ReportGenerationDate}:");
                ProgramVariables.Logger.Info($"Start date: {report.FromDate}");
                ProgramVariables.Logger.Info($"End date: {report.ToDate}");
                // Sums LbUsings counts across all using groups; for example, groups of 3 and 5
                // entries log 8.
                ProgramVariables.Logger.Info ($"Found entries: {report.Usings.Sum (reportUsing => reportUsing.LbUsings.Count)}");
                ProgramVariables.Logger.Info($"It took {sw.Elapsed}");
                
                string outDir = ProgramVariables.OutputDirectory;
                // The default name has minute precision, so two reports generated in the same
                // minute get the same default file name.
                string outFileName = ProgramVariables.OutputFile ?? $"Report_{report.ReportGenerationDate:yyyy_MM_dd_HHmm}";
                // Without an output directory, the file goes to the current directory.
                string outFile = Path.Combine(outDir ?? string.Empty, outFileName);

                ProgramVariables.Logger.Info ("Saving report as " + outFile);
                Result resultOfSave = BinarySerializer.SerializeToFile(report, outFile, BinarySerializeMethod.Brotli);

                if (resultOfSave.Successful)
                {
                    // Exit code 0 is reached only when the save succeeds; otherwise control falls
                    // through to the error logging.
                    Environment.Exit (0);
                }

                ProgramVariables.Logger.Error (resultOfSave.DetailedMessage);
                // The exception message is logged at Debug level only when it is not blank.
                if(!string.IsNullOrWhiteSpace (resultOfSave.GetException ()?.Message))
                {
                    ProgramVariables.Logger.Debug (resultOfSave.GetException ()?.Message);
                }
                Environment.Exit (-1);
            }
            catch (Exception e)
            {
                // The exception may occur before any logging is configured, so file and console
                // targets are created here. If a configuration exists without a target named
                // "logfile", one is added so that fatal details still reach LBAnalyzer.log.
                if (LogManager.Configuration == null)
                {
                    LoggingConfiguration config = new ();
                    config.AddRule(LogLevel.Debug, LogLevel.Fatal, new FileTarget("logfile") { FileName = "LBAnalyzer.log" }, "*");
                    config.AddRule(LogLevel.Debug, LogLevel.Fatal, new ConsoleTarget(), "*");

                    LogManager.Configuration = config;
                }
                else if (LogManager.Configuration.FindTargetByName("logfile") == null)
                {
                    LogManager.Configuration.AddRule(LogLevel.Debug, LogLevel.Fatal, new FileTarget("logfile") { FileName = "LBAnalyzer.log" }, "*");
                }
                
                ProgramVariables.Logger.Fatal (e);
                ProgramVariables.Logger.Fatal (e.StackTrace);
                ProgramVariables.Logger.Fatal (e.GetBaseException().ToString());
                ProgramVariables.Logger.Fatal (e.GetBaseException().StackTrace);
                // Blocks until console input arrives, so the fatal output stays visible before the
                // process exits with -1.
                Console.Read ();
                Environment.Exit (-1);

            }
        }

    }
}
