namespace ZENSANIA.DatabaseManager.Dialogs.Enum
{
    /// <summary>
    /// How an <see cref="ExceptionDialog"/> offers an error report.
    /// </summary>
    public enum SaveErrorReportType
    {
        /// <summary>No report button.</summary>
        None,

        /// <summary>The dialog saves the report archive itself.</summary>
        BuildInErrorReportButton,

        /// <summary>The button raises the dialog's SaveErrorReportEvent.</summary>
        DelegateErrorReportButton,

        /// <summary>The exception is saved as an error report archive.</summary>
        SaveExceptionAsErrorReport,

        /// <summary>No report button is shown.</summary>
        NoErrorReportVisible
    }
}
