/*
 * Declares the command-line options that CommandLineParser fills into one settings object. Program
 * reads it to choose the tests, the output folder and the disc test path, or only to list the
 * available tests.
 */
using CommandLine;

namespace BenchmarksConsole.Model;

public class StartupArgsSettings
{
    [Option('n', "nofileoutput", Required = false, HelpText = "No file will be written with the results")]
    public bool DisableFileOutput { get; set; }
        
    [Option('p', "path", Required = false, HelpText = "Output files will be written in this directory")]
    public string CustomResultOutputPath { get; set; }
        
    /// <summary>
    /// Collects every value given after -t. Program copies it into the test selection, or passes
    /// null when the option is absent.
    /// </summary>
    [Option('t', "tests", Required = false, HelpText = "Tests who will be executed, all if parameter is empty (Available tests with -l)")]
    public IEnumerable<string> TestsToExecute { get; set; }
        
    [Option('l', "list", Required = false, HelpText = "List all available tests")]
    public bool ListPossibleTests { get; set; }

    [Option('d', "DiscTestPath", Required = false, HelpText = "Execute disc Test on custom path")]
    public string CustomDiscTestpath { get; set; }

}
