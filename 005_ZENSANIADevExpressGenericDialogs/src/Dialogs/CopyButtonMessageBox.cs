/*
 * Shows a DevExpress message box in which one standard button carries a custom caption, and copies
 * the message text to the clipboard when that button is pressed. The relabelling works by
 * temporarily making a custom localizer the global active one.
 */
using static DevExpress.Xpf.Core.DXMessageBoxStringId;

namespace ZENSANIA.DevExpressGenericDialogs.Dialogs;

public class CopyButtonMessageBoxLocalizer : DXMessageBoxLocalizer
{
    private readonly string _copyText;
    private readonly DXMessageBoxStringId _replaceButtonId;

    public CopyButtonMessageBoxLocalizer(string copyText, DXMessageBoxStringId replaceButtonId) : base()
    {
        _copyText = copyText;
        _replaceButtonId = replaceButtonId;
    }

    protected override void PopulateStringTable()
    {
        base.PopulateStringTable();
        // The extra string is added after the base table is filled, so it replaces the standard
        // caption for that button id.
        AddString(_replaceButtonId, _copyText);
    }
}

public static class CopyButtonMessageBox
{
    [Obsolete("Bitte FormDialog mit CustomButtons verwenden")]
    public static MessageBoxResult Show(string messageBoxText, string caption = "Copy",
        string copyButtonText = "Copy", DXMessageBoxStringId copyButtonReplaceId = Cancel,
        MessageBoxButton buttons = MessageBoxButton.OKCancel, MessageBoxImage icon = MessageBoxImage.Information)
    {
        // DXMessageBoxLocalizer.Active is global, so it is swapped only for the duration of this
        // one box and then put back.
        var previousLocalizer = DXMessageBoxLocalizer.Active;
        DXMessageBoxLocalizer.Active = new CopyButtonMessageBoxLocalizer(copyButtonText, copyButtonReplaceId);
        var result = DXMessageBox.Show(messageBoxText, caption, buttons, icon);
        // Restores the localizer that was active before the call.
        DXMessageBoxLocalizer.Active = previousLocalizer;

        // The pressed result and the replaced string id are compared by enum name. With the
        // default Cancel id, pressing the relabelled Cancel button returns
        // MessageBoxResult.Cancel, whose name matches, so the text is copied.
        if (result.ToString().Equals(copyButtonReplaceId.ToString(), StringComparison.OrdinalIgnoreCase))
        {
            Clipboard.SetText(messageBoxText);
        }

        return result;
    }
}
