/*
 * Wraps the WPF clipboard: a read succeeds only when the clipboard holds text that is not blank,
 * and a write passes the text straight through.
 */
namespace NormeRex.G3.Trolley.Services.UI;

public sealed class ClipboardService : IClipboardService
{
    public bool TryGetText(out string text)
    {
        text = string.Empty;

        if (!System.Windows.Clipboard.ContainsText())
        {
            return false;
        }

        text = System.Windows.Clipboard.GetText();
        return !string.IsNullOrWhiteSpace(text);
    }

    public void SetText(string text)
    {
        System.Windows.Clipboard.SetText(text);
    }
}
