/*
 * Plain serializable data holder implementing ICustomTask. It carries a task's identity, type,
 * state, progress, log, target server and database, timestamps, user, notification and e-mail
 * settings, and temporary path, with no logic of its own.
 */
using System;
using System.Xml.Serialization;
using ZENSANIA.DatabaseManager.Contracts.Interface;
using ZENSANIA.DatabaseManager.Contracts.Model.Email;

namespace ZENSANIA.DatabaseManager.Contracts.Model;

[Serializable]
public class CustomTaskBase : ICustomTask
{
    public Guid Id { get; set; }

    public TaskType TaskType { get; set; }

    public string TaskDescription { get; set; }

    public TaskState TaskState { get; set; }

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
    /// Excluded from XML serialization, so after an XML round trip this property holds its default
    /// null.
    /// </summary>
    [XmlIgnore]
    public Type PluginType { get; set; }
}
