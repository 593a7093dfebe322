using System.ComponentModel;
using System.Runtime.Serialization;

namespace ZENSANIA.DatabaseManager.Contracts.Model
{
    /// <summary>
    /// Possible states of a <see cref="MSDETaskType"/>.
    /// </summary>
    [DataContract]
    public enum MSDETaskStatus
    {
        /// <summary>
        /// The task is in the queue and is waiting for execution.
        /// </summary>
        [EnumMember]
        [Description("Waiting")]
        Waiting = 0,
        /// <summary>
        /// The task is currently running.
        /// </summary>
        [EnumMember]
        [Description("Running")]
        Running = 1,
        /// <summary>
        /// The task was completed successfully.
        /// </summary>
        [EnumMember]
        [Description("Completed")]
        Completed = 2,
        /// <summary>
        /// The task was completed with errors.
        /// </summary>
        [EnumMember]
        [Description("Error")]
        Error = 3,
        /// <summary>
        /// The task was successfully aborted.
        /// </summary>
        [EnumMember]
        [Description("Abroted")]
        Aborted = 4
    }
}
