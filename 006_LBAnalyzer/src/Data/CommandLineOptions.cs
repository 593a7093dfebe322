/*
 * Declares the command-line switches that the CommandLine parser maps onto properties.
 * SetProgramVariables later copies them into static settings and fills in defaults. The parser
 * itself enforces only the connection string as required.
 */
using CommandLine;

namespace LBAnalyzer.Data
{
    public class CommandLineOptions
    {
        #region Parameter

        [Option('c', "connectionString", Required = true, HelpText =
            "SQL connection string for the Database to analyze. (string)\n" +
            "Example: \"Data Source=<DbServer>;Initial Catalog=<DbName>;Integrated Security=True\"")]
        public string ConnectionString { get; set; }

        /// <summary>
        /// This is left null when omitted. SetProgramVariables supplies the default, which is
        /// midnight of today's date one year earlier.
        /// </summary>
        [Option('s', "startDate", Required = false, HelpText =
            "Start of the time span to analyze. If omitted, the analysis will start one year ago. (YYYY-MM-DD)")]
        public DateTime? StartDate { get; set; }

        [Option('e', "endDate", Required = false, HelpText =
            "End of the time span to analyze. If omitted, the time span will end now. (YYYY-MM-DD)")]
        public DateTime? EndDate { get; set; }

        [Option('d', "outputDirectory", Required = false, HelpText =
            "Directory where to save the report file. (string)")]
        public string OutputDirectory { get; set; }

        /// <summary>
        /// A blank or whitespace-only value is later treated as absent.
        /// </summary>
        [Option('o', "outputFile", Required = false, HelpText =
            "File name of the report file. (string)")]
        public string OutputFile { get; set; }

        /// <summary>
        /// The parser sets both flags independently. The override of --quiet happens in
        /// SetProgramVariables, where Quiet becomes false whenever Verbose is set.
        /// </summary>
        [Option('v', "verbose", Default = false, Required = false, HelpText =
            "Increases the verbosity of the console output. Overrides --quiet.")]
        public bool Verbose { get; set; }

        [Option('q', "quiet", Default = false, Required = false, HelpText =
            "Decreases the verbosity of the console output to errors.")]
        public bool Quiet { get; set; }

        [Option('l', "logFile", Required = false, HelpText =
            "File name of the log file. (string)")]
        public string LogFile { get; set; }

        #endregion

    }
}
