/*
 * Wraps a Velopack UpdateManager for one update feed, offering a blocking update check and a
 * background download-and-restart. CheckForUpdate reports failures as an OperationResult and fills
 * an UpdateCheckResult. UpdateWithProgress reruns that check on a worker task, downloads the
 * release while forwarding percentages, then applies it and restarts. A blank feed address leaves
 * the manager null, and every check then returns a configuration failure instead of throwing.
 */
using System;
using System.Threading.Tasks;
using ZENSANIA.DataTransfer.DTO.Common;
using Velopack;
using Velopack.Sources;


namespace ZENSANIA.DatabaseManager.Helper;

public sealed class VelopackUpdateHelper {
    private readonly UpdateManager? _updateManager;

    public VelopackUpdateHelper(string updateFeedAddress) {
        UpdateFeedAddress = updateFeedAddress;
        // The manager is null when the address is blank; the guards in CheckForUpdate cover every
        // later use, since UpdateWithProgress only downloads after a successful check.
        _updateManager    = CreateUpdateManager(updateFeedAddress);
    }

    public string UpdateFeedAddress { get; }

    public OperationResult CheckForUpdate(out UpdateCheckResult returnParameter) {
        returnParameter = new UpdateCheckResult();
        if (string.IsNullOrWhiteSpace(UpdateFeedAddress)) {
            return new OperationResult(false, "Update feed address is not configured.");
        }

        if (_updateManager is null) {
            return new OperationResult(false, "Update manager is not initialized.");
        }

        try {
            // Blocks the calling thread on the async check. A null result means the feed has
            // nothing newer than the running version.
            UpdateInfo? updateInfo = _updateManager.CheckForUpdatesAsync().GetAwaiter().GetResult();
            if (updateInfo is null) {
                returnParameter.NewVersionAvailable = false;
                return new OperationResult();
            }

            returnParameter.NewVersionAvailable = true;
            // FutureVersion stays null when the release or its version is missing.
            returnParameter.FutureVersion       = updateInfo.TargetFullRelease?.Version?.ToString();
            returnParameter.UpdateInfo          = updateInfo;
            return new OperationResult();
        } catch (Exception ex) {
            return new OperationResult(ex);
        }
    }

    public void UpdateWithProgress(Action<UpdateProgress> progress, Action<OperationResult> finished) {
        Task.Factory.StartNew(() => {
            OperationResult checkResult = CheckForUpdate(out UpdateCheckResult returnParameter);
            if (!checkResult.Successful) {
                finished(checkResult);
                return;
            }

            if (!returnParameter.NewVersionAvailable || returnParameter.UpdateInfo is null) {
                finished(new OperationResult(false, "No new version available"));
                return;
            }

            try {
                _updateManager!.DownloadUpdatesAsync(returnParameter.UpdateInfo, value => {
                    progress(new UpdateProgress {
                        Progress = value,
                        Message  = $"Downloading update ({value}%)",
                    });
                }).GetAwaiter().GetResult();
                // Success is reported before ApplyUpdatesAndRestart, which exits the process, so
                // the callback runs while the app is still alive.
                finished(new OperationResult());
                _updateManager.ApplyUpdatesAndRestart(returnParameter.UpdateInfo);
            } catch (Exception ex) {
                finished(new OperationResult(ex));
            }
        });
    }

    private static UpdateManager? CreateUpdateManager(string updateFeedAddress) {
        if (string.IsNullOrWhiteSpace(updateFeedAddress)) {
            return null;
        }

        return new UpdateManager(updateFeedAddress);
    }
}

public sealed class UpdateCheckResult {
    public bool NewVersionAvailable { get; set; }
    public string? FutureVersion { get; set; }
    public UpdateInfo? UpdateInfo { get; set; }
}
