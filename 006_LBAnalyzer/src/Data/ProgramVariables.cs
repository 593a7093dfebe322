/*
 * Holds the run's settings in static properties with private setters, so they change only through
 * the two setters here. SetProgramVariables must run before logging or database access. It
 * resolves date defaults, settles the Quiet/Verbose conflict, configures NLog's file and console
 * targets, and checks the connection string. Any exception is reported through the out result
 * instead of being thrown.
 */
using System.Data.Common;
using ZENSANIA.DataTransfer.DTO.Common;
using NLog;
using NLog.Config;
using NLog.Targets;

namespace LBAnalyzer.Data
{
    public static class ProgramVariables
    {
        public static Logger Logger = LogManager.GetLogger("LbAnalyzer");

        public static string ConnectionString { get; private set; }

        public static Guid CustomerId { get; private set; }

        public static DateTime EndDate { get; private set; }

        public static string OutputDirectory { get; private set; }

        public static string OutputFile { get; private set; }

        public static bool Quiet { get; private set; }

        public static DateTime StartDate { get; private set; }

        public static bool Upload { get; private set; }

        public static bool Verbose { get; private set; }

        public static void SetCustomerId(Guid customerId)
        {
            CustomerId = customerId;
        }

        public static void SetProgramVariables(CommandLineOptions options, out OperationResult result)
        {
            try
            {
                StartDate = options.StartDate ?? DateTime.Today.AddYears(-1);
                EndDate = options.EndDate ?? DateTime.Now;
                // Example: -q -v gives Quiet false and Verbose true, so the console logs at Debug.
                // With -q alone the console logs only Error and above.
                Quiet = options.Quiet && !options.Verbose;
                Verbose = options.Verbose;
                OutputFile = string.IsNullOrWhiteSpace(options.OutputFile) ? null : options.OutputFile;
                OutputDirectory = string.IsNullOrWhiteSpace(options.OutputDirectory) ? null : options.OutputDirectory;

                FileTarget target = new("logfile")
                {
                    FileName = options.LogFile ?? Path.Combine(Environment.CurrentDirectory, "LBAnalyzer.log")
                };
                ConsoleTarget consoleTarget = new("console");
                LoggingConfiguration loggingConfiguration = new();
                LogLevel consoleLogLevel = Verbose ? LogLevel.Debug : (Quiet ? LogLevel.Error : LogLevel.Info);
                // The file always receives Debug through Fatal. Only the console's minimum level
                // depends on the verbosity flags.
                loggingConfiguration.AddRule(LogLevel.Debug, LogLevel.Fatal, target);
                loggingConfiguration.AddRule(consoleLogLevel, LogLevel.Fatal, consoleTarget);
                LogManager.Configuration = loggingConfiguration;

                // Round-tripping through the builder rejects a malformed connection string by
                // throwing, which the catch below turns into a failed result. Logging is set up
                // first, so that the caller can log that failure.
                DbConnectionStringBuilder connectionStringBuilder = new()
                {
                    ConnectionString = options.ConnectionString
                };
                ConnectionString = connectionStringBuilder.ConnectionString;

                result = new OperationResult();
            }
            catch (Exception e)
            {
                // Properties assigned before the exception keep their new values. ConnectionString
                // keeps its previous value if the builder threw.
                result = new OperationResult(e, false, null);
            }
        }
    }
}
