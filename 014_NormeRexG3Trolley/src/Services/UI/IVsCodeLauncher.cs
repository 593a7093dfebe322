namespace NormeRex.G3.Trolley.Services.UI;

/// <summary>
/// Launches VS Code against a folder. Implementations must not exit the host process and
/// must tolerate failures gracefully (return <c>false</c> instead of throwing for missing
/// executable / VS Code folder handler).
/// </summary>
public interface IVsCodeLauncher
{
    /// <summary>
    /// Tries to locate a usable <c>Code.exe</c>. Returns the absolute path on success.
    /// </summary>
    bool TryFindExecutable(out string executablePath);

    /// <summary>
    /// Opens VS Code with the supplied folder selected, using the URL-protocol handler when
    /// possible and falling back to <c>Code.exe &lt;folder&gt;</c> when the protocol is not
    /// registered. Does not call Shutdown(); does not throw on launch failure.
    /// </summary>
    void OpenFolder(string folderPath, string executablePath);
}
