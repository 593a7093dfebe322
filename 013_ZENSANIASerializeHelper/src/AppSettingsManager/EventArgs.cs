using System;
using ZENSANIA.DataTransfer.DTO.Common;

namespace ZENSANIA.SerializeHelper.AppSettingsManager
{
    /// <summary>
    /// Event arguments raised when settings are saved.
    /// </summary>
    /// <typeparam name="T">Type of the settings being saved.</typeparam>
    public sealed class AppSettingsSavedEventArgs<T> : EventArgs
        where T : class
    {
        /// <summary>
        /// The settings instance that was written, passed as given without a copy.
        /// </summary>
        public T Settings { get; }
        public Result Result { get; }
        /// <summary>
        /// True when the save came from the automatic save path, false for an explicit call.
        /// </summary>
        public bool WasTriggeredByAutoSave { get; }

        public AppSettingsSavedEventArgs(T settings, Result result, bool wasTriggeredByAutoSave)
        {
            Settings = settings;
            Result = result;
            WasTriggeredByAutoSave = wasTriggeredByAutoSave;
        }
    }

    /// <summary>
    /// Event arguments raised when settings operation fails.
    /// </summary>
    public sealed class AppSettingsErrorEventArgs : EventArgs
    {
        /// <summary>
        /// Name of the operation that failed, kept as free text for logging and display.
        /// </summary>
        public string Operation { get; }
        public OperationResult Result { get; }

        public AppSettingsErrorEventArgs(string operation, OperationResult result)
        {
            Operation = operation;
            Result = result;
        }
    }

    /// <summary>
    /// Event arguments raised when a backup is created.
    /// </summary>
    public sealed class AppSettingsBackupCreatedEventArgs : EventArgs
    {
        /// <summary>
        /// Full path of the backup file that was just written.
        /// </summary>
        public string BackupFilePath { get; }

        public AppSettingsBackupCreatedEventArgs(string backupFilePath)
        {
            BackupFilePath = backupFilePath;
        }
    }
}
