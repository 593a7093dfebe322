/*
 * Keeps an unfiltered list of log entries and shows a filtered copy in an observable collection
 * that serves as the dialog's DataContext. Callers construct the dialog with an optional title,
 * message, size and owner, then call an AddLogEntries overload, which replaces the source list and
 * reruns the filter. Each editor-change handler reruns the same filter, which matches on search
 * text, selected log types and a date range. The displayed collection is refilled through the
 * dispatcher at Background priority.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using ZENSANIA.DevExpressGenericDialogs.Helper;

namespace ZENSANIA.DevExpressGenericDialogs.Dialogs
{
    public partial class ExtendedLogDialog : DXDialog
    {
        /// <summary>
        /// Unfiltered source list; it stays null until AddLogEntries gets a non-null sequence, and
        /// filtering does nothing while it is null.
        /// </summary>
        public List<LogEntry> AllEntries { get; set; }
        
        /// <summary>
        /// This same instance is set as the DataContext, so it is cleared and refilled rather than
        /// replaced; assigning a new collection here would not reach the binding.
        /// </summary>
        public ObservableCollection<LogEntry> LogEntries { get; set; }
        public ExtendedLogDialog(string title = null, string message = null, double? height = null, double? width = null, Window owner = null)
        {
            this.InitializeComponent();

            DataContext = LogEntries = new ObservableCollection<LogEntry>();
            // Every LogType value is offered as a filter option.
            TypeComboboxEdit.ItemsSource = EnumHelper.GetValues<LogType>().ToList();
            
            if (!string.IsNullOrWhiteSpace(title))
            {
                Title = title;                
            }

            if (!string.IsNullOrWhiteSpace(message))
            {
                Header.Text = message;
            }
            
            if (height.HasValue)
            {
                Height = height.Value;     
            }

            if (width.HasValue)
            {
                Width = width.Value;     
            }

            if (owner != null)
            {
                Owner = owner;
                this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            else
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
        }

        public void AddLogEntries(IEnumerable<LogEntry> logEntries)
        {
            // A null argument sets AllEntries to null, so the filter returns early and the shown
            // entries stay as they were.
            AllEntries = logEntries?.ToList();

            ApplyFilterAndBindEntries();
        }

        public void AddLogEntries(IEnumerable<DataTransfer.DTO.Common.LogEntry> logEntries)
        {
            // DTO entries are copied into local entries, with their types mapped by
            // ConverterLogType.
            AllEntries = logEntries?.Select(x => new LogEntry
            {
                Message = x.Message,
                TimeStamp = x.Timestamp,
                Type = ConverterLogType(x.Type),
            }).ToList();

            ApplyFilterAndBindEntries();
        }

        private void ApplyFilterAndBindEntries()
        {
            if (AllEntries == null)
                return;

            var query = AllEntries.AsQueryable();

            if (!string.IsNullOrWhiteSpace(SearchFor.Text))
            {
                // This is a case-insensitive substring match, so searching "err" matches "Disk
                // Error". Entries with a blank message are dropped whenever search text is
                // present.
                query = query.Where(x => !string.IsNullOrWhiteSpace(x.Message) && x.Message.ToLowerInvariant().Contains(SearchFor.Text.ToLowerInvariant()));
            }
            
            // With no type selected, no type filter applies and all types pass.
            if (TypeComboboxEdit.SelectedItems?.Any() == true)
            {
                query = query.Where(x => TypeComboboxEdit.SelectedItems.Select(y => (LogType)y).Contains(x.Type));
            }
            if (DateFrom.EditValue != null)
            {
                // Both date bounds are inclusive; the To date covers its whole day.
                query = query.Where(x => (DateTime)DateFrom.EditValue <= x.TimeStamp);
            }
            if (DateTo.EditValue != null)
            {
                // The To value is cut to midnight and moved forward one day, so an entry at 23:59
                // on the chosen day still passes.
                query = query.Where(x => ((DateTime)DateTo.EditValue).Date.AddDays(1) > x.TimeStamp);
            }

            // The query runs here on the calling thread, so it uses the editor values as they are
            // at this moment.
            var filteredEntries = query?.ToList();
            
            Task.Factory.StartNew(() =>
            {
                // The collection bound to the UI is changed only inside this dispatcher callback,
                // on the dispatcher's thread.
                Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)(() =>
                    {
                        // Clearing first means an empty result leaves an empty list rather than
                        // stale entries.
                        LogEntries.Clear();

                        if (filteredEntries?.Any() == true)
                        {
                            filteredEntries.ForEach(x => LogEntries.Add(x));                            
                        }
                    })
                );
            });
        }

        /// <summary>
        /// Fatal folds into Error and Info shows as Neutral; any source value not listed
        /// shows as Neutral.
        /// </summary>
        private LogType ConverterLogType(DataTransfer.DTO.Common.LogEntry.LogType type)
        {
            switch (type)
            {
                case DataTransfer.DTO.Common.LogEntry.LogType.Debug:
                    return LogType.Debug;
                case DataTransfer.DTO.Common.LogEntry.LogType.Info:
                    return LogType.Neutral;
                case DataTransfer.DTO.Common.LogEntry.LogType.Warning:
                    return LogType.Warning;
                case DataTransfer.DTO.Common.LogEntry.LogType.Error:
                    return LogType.Error;
                case DataTransfer.DTO.Common.LogEntry.LogType.Fatal:
                    return LogType.Error;
                case DataTransfer.DTO.Common.LogEntry.LogType.Success:
                    return LogType.Success;
                default:
                    return LogType.Neutral;
            }
        }

        private void DateFrom_OnEditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            ApplyFilterAndBindEntries();
        }

        private void DateTo_OnEditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            ApplyFilterAndBindEntries();
        }

        /// <summary>
        /// This handler takes edit-value-change arguments, so the filter reruns on each change to
        /// the search text.
        /// </summary>
        private void SearchFor_OnKeyDown(object sender, EditValueChangedEventArgs e)
        {
            ApplyFilterAndBindEntries();
        }

        private void TypeComboboxEdit_OnEditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            ApplyFilterAndBindEntries();
        }
    }
}
