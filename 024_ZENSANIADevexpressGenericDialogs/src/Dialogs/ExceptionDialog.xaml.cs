/*
 * Shows an error dialog for an exception. The visible summary comes from the innermost exception,
 * and a scrollable log lists the whole InnerException chain. Both constructors hand off to
 * Initialize. It builds the window, fills in the text and wires the quit and save buttons. The
 * save button's behaviour depends on SaveErrorReportType. It can stay hidden, hand the click to
 * SaveErrorReportEvent, or write the log into an archive through ArchiveHelper.
 * AddAditionalDataToCrashReportEvent can add more files to that archive before it is saved. Set
 * ApplicationName before the user can click save, because the archive helper is created from it.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using ZENSANIA.DevexpressGenericDialogsCore.Helper;
using ZENSANIA.DevexpressGenericDialogsCore.Model;
using DevExpress.Xpf.Core;

namespace ZENSANIA.DevexpressGenericDialogsCore.Dialogs
{
    /// <summary>
    /// Interaction logic for ExceptionDialog.xaml
    /// </summary>
    public partial class ExceptionDialog
    {
        /// <summary>
        /// Raised by the quit button instead of closing. A subscriber receives the dialog and must
        /// close it itself.
        /// </summary>
        public delegate void Quit(DXWindow exceptionDialog);

        public delegate void SaveErrorReport(DXWindow exceptionDialog);

        /// <summary>
        /// Receives the open archive so a handler can add its own files before the archive is
        /// saved.
        /// </summary>
        public delegate void AddAditionalDataToCrashReport(ArchiveHelper archiveHelper);

        public event Quit QuitEvent;

        public event SaveErrorReport SaveErrorReportEvent;

        public event AddAditionalDataToCrashReport AddAditionalDataToCrashReportEvent;

        /// <summary>
        /// Not read anywhere in this class.
        /// </summary>
        public string LogFilePath { get; set; }

        public string ApplicationName { get; set; }

        /// <summary>
        /// Write-only; sets the quit button's content, the same as QuitButtonCustomText.
        /// </summary>
        public string QuitButtonCustomName
        {
            set { QuitButton.Content = value; }
        }

        public string QuitButtonCustomText
        {
            set { QuitButton.Content = value; }
        }

        public ExceptionDialog(Exception exception, bool saveErrorReportEnabled = true, string customTitle = null, string customDescription = null, Window owner = null)
        {
            // true maps to DelegateErrorReportButton, so clicking save only raises
            // SaveErrorReportEvent; false hides the button.
            Initialize(exception, saveErrorReportEnabled ? SaveErrorReportType.DelegateErrorReportButton : SaveErrorReportType.Hide, customTitle, customDescription, owner);
        }

        public ExceptionDialog(Exception exception, SaveErrorReportType errorReportType, string customTitle = null, string customDescription = null, Window owner = null)
        {
            Initialize(exception, errorReportType, customTitle, customDescription, owner);
        }

        private void Initialize(Exception exception, SaveErrorReportType errorReportType, string customTitle, string customDescription, Window owner) {
            this.ShowIcon = false;
            this.Owner = owner;
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            InitializeComponent();

            // A null title or description keeps the text from the XAML; an empty string still
            // replaces it.
            if (customTitle != null)
            {
                Title = customTitle;
            }
            if (customDescription != null)
            {
                ExceptionText.Text = customDescription;
            }

            // The summary names the deepest cause. For an exception wrapping an IOException, the
            // IOException's type and message are shown, while the log below lists both.
            Exception originalException = exception;
                
            while (originalException.InnerException != null)
                originalException = originalException.InnerException;

            var details = string.Format("{0} {1}", originalException.GetType(), originalException.Message);

            // Text over 200 characters goes through Truncate for display, and the tooltip carries
            // the WordWrap form of the full string.
            if (details.Length > 200)
            {
                ExceptionDetails.Text = details.Truncate(200);
                ExceptionDetails.ToolTip = details.WordWrap(100);
            }
            else
            {
                ExceptionDetails.Text = string.Format("{0} {1}", originalException.GetType(), originalException.Message);
            }

            QuitButton.Click += (sender, args) =>
            {
                // With no subscriber the dialog closes itself; with one, closing is left to the
                // handler.
                if (QuitEvent != null)
                {
                    QuitEvent(this);
                }
                else
                {
                    Close();
                }
            };

            // Hidden, unlike Collapsed, keeps the button's layout space, so the other controls do
            // not shift. When the type is Hide, no click handler is attached either.
            SaveError.Visibility = errorReportType == SaveErrorReportType.Hide ? Visibility.Hidden : Visibility.Visible;

            switch (errorReportType)
            {
                case SaveErrorReportType.DelegateErrorReportButton:
                    SaveError.Click += (sender, args) =>
                    {
                        if (SaveErrorReportEvent != null)
                        {
                            SaveErrorReportEvent.Invoke(this);
                        }
                    };
                    break;
                case SaveErrorReportType.SaveExceptionAsErrorReport:
                    SaveError.Click += (sender, args) => { SaveExceptionInZip(exception); };
                    break;
                case SaveErrorReportType.SaveExceptionAndAdditionalData:
                    // The event field is read when the button is clicked, not at construction, so
                    // handlers subscribed after the dialog is built are still included.
                    SaveError.Click += (sender, args) => { SaveExceptionInZip(exception, AddAditionalDataToCrashReportEvent); };
                    break;
            }

            ExceptionLog.AppendText(GetExceptionLog(exception));

            // An implicit style keyed by Paragraph gives every paragraph inside ExceptionLog a
            // 2-unit margin.
            var style = new Style(typeof(Paragraph));
            style.Setters.Add(new Setter(Paragraph.MarginProperty, new Thickness(2)));
            ExceptionLog.Resources.Add(typeof(Paragraph), style);
        }

        /// <summary>
        /// Emits one block for the outer exception, then one for each InnerException in order. Each
        /// block ends with three newlines. Only the single InnerException chain is followed.
        /// </summary>
        private string GetExceptionLog(Exception exception)
        {
            string log = string.Format("----------Exception {0}----------", exception.GetType())
                         + "\nMessage:  "
                         + exception.Message
                         + "\nStacktrace:\n"
                         + exception.StackTrace
                         + "\n\n\n";

            Exception innerException = exception;
            while (innerException.InnerException != null)
            {
                innerException = innerException.InnerException;

                log += string.Format("----------Inner Exception {0}----------", innerException.GetType())
                       + "\nMessage:  "
                       + innerException.Message
                       + "\nStacktrace:\n"
                       + innerException.StackTrace
                       + "\n\n\n";
            }
            return log;
        }

        private void SaveExceptionInZip(Exception exception, AddAditionalDataToCrashReport addAditionalDataToCrashReport = null)
        {
            // The using block disposes the helper even if adding data or saving throws.
            using (var archiveHelper = new ArchiveHelper(ApplicationName))
            {
                archiveHelper.PutTextfileInArchive(GetExceptionLog(exception), "Exception");
                addAditionalDataToCrashReport?.Invoke(archiveHelper);
                archiveHelper.CloseAndSaveArchive(true);
            }
        }
    }
}
