namespace ZENSANIA.DevExpressGenericDialogs.Helper;

/// <summary>
///     Ids of the button captions in the string table of User32.dll.
/// </summary>
public enum LocalizedCaption : uint
{
    OK = 800,
    Cancel = 801,
    Abort = 802,
    Retry = 803,
    Ignore = 804,
    Yes = 805,
    No = 806,
    Close = 807,
    Help = 808,
    TryAgain = 809,
    Continue = 810
}
