using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZENSANIA.DatabaseManager.Contracts.Model
{
    /// <summary>
    /// Transport des Server-Status.
    /// Einwegklasse für CommunicationDataContract
    /// </summary>
    [Serializable]
    [DataContract]
    public class ConfigurationWorkerStatus
    {
        /// <summary>
        /// Active Task
        /// </summary>
        [DataMember]
        public TaskBase ActiveTask { get; set; }

        /// <summary>
        /// Liste der Tasks in der Warteschlange
        /// </summary>
        [DataMember]
        public List<TaskBase> TaskWaiting { get; set; } = [];

        /// <summary>
        /// Liste der beendete Tasks
        /// </summary>
        [DataMember]
        public List<TaskBase> TaskFinished { get; set; } = [];
    }
}
