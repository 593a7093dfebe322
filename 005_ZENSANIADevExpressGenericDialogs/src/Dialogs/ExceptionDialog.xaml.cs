/*
 * Shows an exception to the user. The window displays the innermost exception's type and message
 * as a short detail line, the full exception log in a rich text box, a save-report button wired
 * according to SaveErrorReportType, and an optional extra button. Both constructors funnel into
 * Initialize. The Quit, SaveErrorReport and AddAditionalDataToCrashReport events let the host
 * replace closing and report saving. These events and ApplicationName are read only when a button
 * is clicked, so they may be set after construction and before the user acts.
 */
using System.Windows.Documents;
using ZENSANIA.DevExpressGenericDialogs.Helper;
using ZENSANIA.DevExpressGenericDialogs.Model;

namespace ZENSANIA.DevExpressGenericDialogs.Dialogs;

/// <summary>
/// Interaction logic for ExceptionDialog.xaml
/// </summary>
public partial class ExceptionDialog
{
    /// <summary>
    /// The handler receives the open archive and can add its own files before the archive is saved.
    /// </summary>
    public delegate void AddAditionalDataToCrashReport(ArchiveHelper archiveHelper);

    public delegate void Quit(DXWindow exceptionDialog);

    public delegate void SaveErrorReport(DXWindow exceptionDialog);

    public event Quit QuitEvent;
    public event SaveErrorReport SaveErrorReportEvent;
    public event AddAditionalDataToCrashReport AddAditionalDataToCrashReportEvent;

    /// <summary>
    /// Default log path
    /// </summary>
    public string LogFilePath { get; set; }
    /// <summary>
    /// Define your application name. It is used for save error reports
    /// </summary>
    public string ApplicationName { get; set; }

    /// <summary>
    /// Write-only. This setter and QuitButtonCustomText both set the same quit button caption.
    /// </summary>
    public string QuitButtonCustomName
    {
        set => QuitButton.Content = value;
    }

    public string QuitButtonCustomText
    {
        set => QuitButton.Content = value;
    }

    /// <summary>
    /// When you doesn't want to realize the SaveErrorReport logic
    /// </summary>
    public ExceptionDialog(Exception exception, bool saveErrorReportEnabled = true, string customTitle = null,
        string customDescription = null, Window owner = null)
    {
        // The bool maps to SaveExceptionAsErrorReport when true and to None when false. No extra
        // feature button is shown.
        Initialize(exception, saveErrorReportEnabled ? SaveErrorReportType.SaveExceptionAsErrorReport
                : SaveErrorReportType.None,
            customTitle, customDescription, owner);
    }

    /// <summary>
    /// Openes a Dialog to display an Exception to the User
    /// </summary>
    /// <param name="exception"></param>
    /// <param name="errorReportType">Provide a report strategy</param>
    /// <param name="customTitle"></param>
    /// <param name="customDescription"></param>
    /// <param name="owner"></param>
    /// <param name="additionalFeatureName"></param>
    /// <param name="additionalFeatureFunc"></param>
    public ExceptionDialog(Exception exception, SaveErrorReportType errorReportType,
        string customTitle = null,
        string customDescription = null, Window owner = null,
        string additionalFeatureName = null, Action additionalFeatureFunc = null)
    {
        Initialize(exception, errorReportType, customTitle, customDescription, owner, additionalFeatureName,
            additionalFeatureFunc);
    }

    private void Initialize(Exception exception, SaveErrorReportType errorReportType, string customTitle,
        string customDescription, Window owner, string additionalFeatureButtonDescription = null,
        Action additionalFeatureButtonFunc = null)
    {
        // CenterOwner places the window over the owner that was set just above.
        ShowIcon = false;
        Owner = owner;
        WindowStartupLocation = WindowStartupLocation.CenterOwner;
        InitializeComponent();

        if (customTitle != null)
        {
            Title = customTitle;
        }

        if (customDescription != null)
        {
            ExceptionText.Text = customDescription;
        }

        // Follows InnerException to the deepest exception. For A wrapping B wrapping C, the
        // details show C's type and message.
        var tmpExceptionEx = exception;
        var maxDetailsLength = 200;

        while (tmpExceptionEx.InnerException != null)
        {
            tmpExceptionEx = tmpExceptionEx.InnerException;
        }

        var detailsText = $"{tmpExceptionEx.GetType()} {tmpExceptionEx.Message}";

        // Text longer than 200 characters is shortened with Truncate. The full text is then placed
        // in the tooltip, wrapped by WordWrap at 100.
        if (detailsText.Length > maxDetailsLength)
        {
            ExceptionDetails.Text = detailsText.Truncate(maxDetailsLength);
            ExceptionDetails.ToolTip = detailsText.WordWrap(100);
        }
        else
        {
            ExceptionDetails.Text = $"{tmpExceptionEx.GetType()} {tmpExceptionEx.Message}";
        }

        // If any handler subscribes to QuitEvent, that handler replaces Close, and the window
        // stays open unless the handler closes it.
        QuitButton.Click += (sender, args) =>
        {
            if (QuitEvent != null)
            {
                QuitEvent(this);
            }
            else
            {
                Close();
            }
        };

        #region SaveReports

        // Hidden, unlike Collapsed, keeps the button's layout space when no report type is chosen.
        SaveError.Visibility = errorReportType != SaveErrorReportType.None
            ? System.Windows.Visibility.Visible
            : System.Windows.Visibility.Hidden;

        // None adds no click handler. The event fields are read inside the lambdas at click time,
        // so subscribers added after construction still take part.
        switch (errorReportType)
        {
            case SaveErrorReportType.DelegateErrorReportButton:
                SaveError.Click += (sender, args) => { SaveErrorReportEvent?.Invoke(this); };
                break;

            case SaveErrorReportType.SaveExceptionAsErrorReport:
                SaveError.Click += (sender, args) => { SaveExceptionInZip(exception); };
                break;

            case SaveErrorReportType.SaveExceptionAndAdditionalData:
                SaveError.Click += (sender, args) => { SaveExceptionInZip(exception, AddAditionalDataToCrashReportEvent); };
                break;
        }

        #endregion


        ExceptionLog.AppendText(exception.GetExceptionLog());
        // Gives every paragraph in the log box a 2-unit margin through an implicit style keyed by
        // the Paragraph type.
        var style = new Style(typeof(Paragraph));
        style.Setters.Add(new Setter(Block.MarginProperty, new Thickness(2)));
        this.ExceptionLog.Resources.Add(typeof(Paragraph), style);

        // The extra button is shown only when both a caption and an action are supplied. Otherwise
        // it is collapsed.
        if (additionalFeatureButtonDescription != null && additionalFeatureButtonFunc != null)
        {
            AdditionalFeature.Visibility = Visibility.Visible;
            AdditionalFeature.Content = additionalFeatureButtonDescription;
            AdditionalFeature.Click += (sender, args) => { additionalFeatureButtonFunc?.Invoke(); };
        }
        else
        {
            AdditionalFeature.Visibility = Visibility.Collapsed;
        }
    }

    /// <summary>
    /// The archive is named by ApplicationName. The exception log is written as "Exception", then
    /// the optional callback adds its own data, and only then is the archive closed and saved.
    /// Disposal follows at the end of the using block.
    /// </summary>
    private void SaveExceptionInZip(Exception exception, AddAditionalDataToCrashReport addAditionalDataToCrashReport = null)
    {
        using (var archive = new ArchiveHelper(ApplicationName))
        {
            archive.PutTextfileInArchive(exception.GetExceptionLog(), "Exception");
            addAditionalDataToCrashReport?.Invoke(archive);
            archive.CloseAndSaveArchive(true);
        }
    }
}
