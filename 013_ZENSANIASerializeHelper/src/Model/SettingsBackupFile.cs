/*
 * Describes one backup file from its full path: directory, file name, name without extension and
 * creation time, which the manager uses to sort backups newest first.
 */
using System;
using System.IO;

namespace ZENSANIA.SerializeHelper.Model;
public class SettingsBackupFile
{
    public string SettingsFileName { get; }
    public string SettingsFileNameWithoutExtension { get; set; }
    public string SettingsFilePath { get; }
    public string SettingsFullpath { get; set; }
    public DateTime SettingsTime { get; }
    public SettingsBackupFile(string settingsBackupPath)
    {
        SettingsFilePath = System.IO.Path.GetDirectoryName(settingsBackupPath);
        SettingsFileName = System.IO.Path.GetFileName(settingsBackupPath);
        SettingsFileNameWithoutExtension = System.IO.Path.GetFileNameWithoutExtension(settingsBackupPath);
        SettingsFullpath = settingsBackupPath;
        try
        {
            // Any failure is swallowed, leaving SettingsTime at default(DateTime).
            if (SettingsFilePath != null) SettingsTime = File.GetCreationTime(SettingsFullpath);
        }
        catch { }
    }
}
