namespace ZENSANIA.DataTransfer.DTO.LB
{
    /// <summary>
    /// Start settings for debugging customer scripts from an external source folder: the host program
    /// compiles the scripts from ScriptsSourceDirectoryPath and waits for a debugger to attach.
    /// </summary>
    public class ExternalDebug
    {
        /// <summary>
        /// Whether external debugging is on.
        /// </summary>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// Folder that holds the script sources.
        /// </summary>
        public string ScriptsSourceDirectoryPath { get; set; }

        /// <summary>
        /// Path of the host program that runs the scripts.
        /// </summary>
        public string HostApplicationPath { get; set; }

        /// <summary>
        /// How long the host waits for a debugger, in seconds.
        /// </summary>
        public int DebuggerAttachTimeoutSeconds { get; set; }
    }
}
