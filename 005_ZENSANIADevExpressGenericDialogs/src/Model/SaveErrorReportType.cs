namespace ZENSANIA.DevExpressGenericDialogs.Model;

/// <summary>
///     What the save button of the exception dialog does.
/// </summary>
public enum SaveErrorReportType
{
    /// <summary>No save button.</summary>
    None,

    /// <summary>The button raises the SaveErrorReportEvent.</summary>
    DelegateErrorReportButton,

    /// <summary>The button saves the exception as crash report zip.</summary>
    SaveExceptionAsErrorReport,

    /// <summary>The button saves the exception and the data of AddAditionalDataToCrashReportEvent.</summary>
    SaveExceptionAndAdditionalData
}
