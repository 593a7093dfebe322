/*
 * Holds the settings an installer collects and passes on: a license key, database connection,
 * install mode and path, SQL Server setup, update choices, shortcut options and the plugins to
 * handle. Separate DTOs describe each plugin, a setup requirement, SQL Server paths and instance,
 * and the update flags. Each data contract uses its own class name as its namespace.
 */
using ZENSANIA.DataTransfer.DTO.Launcher;
using ZENSANIA.DataTransfer.DTO.Releaser;
using ZENSANIA.DataTransfer.Enums;
using ZENSANIA.DataTransfer.Interface;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZENSANIA.DataTransfer.DTO.Installer;

[Serializable]
[DataContract(Namespace = nameof(InstallerSettingsDto))]
public class InstallerSettingsDto : IDto
{ 
    /// <summary>
    /// Turns both shortcuts on, sets the warning flag off and creates the nested settings objects
    /// so they are not null. Plugins stays null. The data contract serializer does not run
    /// constructors, so deserialized copies get only what the payload holds.
    /// </summary>
    public InstallerSettingsDto()
    {
        this.CreateStartMenuEntry = true;
        this.CreateDesktopShortcut = true; 
        this.SuppressedShortcutWarning = false;
        this.DatabaseConnection = new ConnectionFavourite();
        this.SqlServerInstallationSettings = new();
        this.UpdateSettings = new();
    }

    [DataMember]
    public Guid LicenseKey { get; set; }

    [DataMember]
    public ConnectionFavourite DatabaseConnection { get; set; }

    [DataMember]
    public InstallationMode InstallationMode { get; set; }

    [DataMember]
    public SqlServerInstallationSettings SqlServerInstallationSettings { get; set; }

    [DataMember]
    public UpdateSettingsDto UpdateSettings { get; set; }

    [DataMember]
    public string InstallPath { get; set; }

    [DataMember]
    public string SqlInstance { get; set; }

    [DataMember]
    public bool CreateStartMenuEntry { get; set; }

    [DataMember]
    public bool CreateDesktopShortcut { get; set; }

    [DataMember]
    public List<PluginInfoDto> Plugins { get; set; }

    [DataMember]
    public bool SuppressedShortcutWarning { get; set; }
}

/// <summary>
/// Describes one plugin: name, version, architecture, hash, description, creation time, path and an
/// optional Apply flag.
/// </summary>
[Serializable]
[DataContract(Namespace = nameof(PluginInfoDto))]
public class PluginInfoDto : IDto
{ 
    [DataMember]
    public string PluginName { get; set; }

    [DataMember]
    public ModuleVersion Version { get; set; }

    [DataMember]
    public ReleaseArch? Arch { get; set; }

    [DataMember]
    public string Hash { get; set; }

    [DataMember]
    public string Description { get; set; }

    [DataMember]
    public DateTime? VersionCreated { get; set; }

    [DataMember]
    public bool? Apply { get; set; }

    [DataMember]
    public string PluginPath { get; set; }
}

/// <summary>
/// Without [DataContract], the data contract serializer handles this [Serializable] type by its
/// fields, so the DataMember marks here do not choose which members are written.
/// </summary>
[Serializable]
public class SetupRequirement
{
    [DataMember]
    public string Name { get; set; }

    [DataMember]
    public string Version { get; set; }

    [DataMember]
    public string FileName { get; set; }

    [DataMember]
    public string DownloadLink { get; set; }

    [DataMember]
    public ReleaseArch ReleaseArch { get; set; }

    [DataMember]
    public RequirementType RequirementType { get; set; }
}

/// <summary>
/// Holds SQL Server paths for databases and backups, the instance and server version, and whether
/// the Windows user becomes admin.
/// </summary>
[Serializable]
[DataContract(Namespace = nameof(SqlServerInstallationSettings))]
public class SqlServerInstallationSettings : IDto
{ 
    [DataMember]
    public string DatabasesPath { get; set; }

    [DataMember]
    public string DatabaseBackupPath { get; set; }

    [DataMember]
    public string CurrentDatabasePath { get; set; }

    [DataMember]
    public bool SetWindowsUserAsAdmin { get; set; }

    [DataMember]
    public string Instance { get; set; }

    [DataMember]
    public string ServerVersion { get; set; }
}

[Serializable]
[DataContract(Namespace = nameof(UpdateSettingsDto))]
public class UpdateSettingsDto
{
    /// <summary>
    /// By default, configs are kept and the launcher is updated, but the database connection is
    /// left unchanged.
    /// </summary>
    public UpdateSettingsDto()
    {
        this.UpdateLauncher = true;
        this.KeepConfigs = true;
        this.UpdateDatabaseConnection = false;
    }

    [DataMember]
    public bool KeepConfigs { get; set; }

    [DataMember]
    public bool UpdateLauncher { get; set; }

    [DataMember]
    public bool UpdateDatabaseConnection { get; set; }
}
