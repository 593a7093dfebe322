/*
 * Implements ICustomEdmTask as a plain property bag: it carries every IMSDETask property plus
 * PluginType and has no logic of its own, so whatever fills it is responsible for consistent
 * values.
 */
using ZENSANIA.DatabaseManager.Contracts.Interface;
using ZENSANIA.DatabaseManager.Contracts.Model.Email;
using System;
using System.Xml.Serialization;

namespace ZENSANIA.DatabaseManager.Contracts.Model
{
    [Serializable]
    public class CustomEdmTaskBase : ICustomEdmTask
    {
        public Guid Id { get; set; }
        public MSDETaskType MsdeTaskType { get; set; }

        public string TaskDescription { get; set; }

        public MSDETaskStatus MsdeTaskStatus { get; set; }

        public int PercentCompleted { get; set; }

        public SQLServerConnection ServerSetting { get; set; }

        public string CurrentActivity { get; set; }

        public string TaskLog { get; set; }

        public string DatabaseName { get; set; }

        public DateTime CreatingTime { get; set; }

        public DateTime ExecutionTime { get; set; }

        public string UserName { get; set; }

        public NotificationType NotificationType { get; set; }

        public SendEmailSettings SendEmailSettings { get; set; }

        public DestinationPath TempPath { get; set; }

        /// <summary>
        /// XmlIgnore keeps PluginType out of XmlSerializer output, so after an XML round trip it is
        /// null and has to be set again.
        /// </summary>
        [XmlIgnore]
        public Type PluginType { get; set; }
    }
}
