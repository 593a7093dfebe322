using ZENSANIA.Cryptor;

namespace ZENSANIA.DatabaseManager.Helper;

/// <summary>
///     Is called when App was updated to resolve any problems related to updating the settings file or adjusting them
///     according to the new version.
/// </summary>
public class UpdateResolver
{
    /// <summary>
    /// Settings written by app version 6 or earlier held passwords unencrypted. They are encrypted
    /// once here, and the stored version is bumped so this does not run again.
    /// </summary>
    public void ResolveUpdate(int settingsAppVersion, int appVersion)
    {
        if (settingsAppVersion <= 6)
        {
            foreach (ZENSANIA.DatabaseManager.Contracts.Model.Configuration configuration in StaticAppSettings.Settings.Servers)
            {
                configuration.WindowsPassword = PasswordCryptor.Encrypt(configuration.WindowsPassword);
                if (configuration.TemPath is not null)
                    configuration.TemPath.WindowsPassword = PasswordCryptor.Encrypt(configuration.TemPath?.WindowsPassword);
                configuration.DestinationPaths.ForEach(x => x.WindowsPassword = PasswordCryptor.Encrypt(x.WindowsPassword));
            }

            // The version is only advanced inside this branch. For newer settings files the stored
            // AppVersion is left as it is.
            StaticAppSettings.Settings.AppVersion = appVersion;
        }
    }
}
