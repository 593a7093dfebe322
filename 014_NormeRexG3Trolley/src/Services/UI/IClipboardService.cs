namespace NormeRex.G3.Trolley.Services.UI;

/// <summary>
/// Narrow seam over the WPF clipboard so UI code can copy and paste text.
/// </summary>
public interface IClipboardService
{
    /// <summary>
    /// Returns false when the clipboard holds no text. Callers should use the text only when it
    /// returns true.
    /// </summary>
    bool TryGetText(out string text);

    void SetText(string text);
}
