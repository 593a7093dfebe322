/*
 * Shows a list of log entries that can be filtered by message text, entry type and a date range.
 * AllEntries holds the unfiltered entries, and LogEntries is the collection bound as DataContext.
 * Both AddLogEntries overloads replace AllEntries and then call ApplyFilterAndBindEntries. Each
 * filter control's change handler calls it too, rebuilding the view from the current control
 * values. The rebuilt list is copied into LogEntries on the UI dispatcher at Background priority.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using ZENSANIA.DevexpressGenericDialogsCore.Helper;

namespace ZENSANIA.DevexpressGenericDialogsCore.Dialogs
{
    /// <summary>
    /// Interaction logic for ExtendedLogDialog.xaml
    /// </summary>
    public partial class ExtendedLogDialog
    {
        public List<LogEntry> AllEntries { get; set; }
        public ObservableCollection<LogEntry> LogEntries { get; set; }

        public ExtendedLogDialog(string title = null, string message = null, double? height = null, double? width = null, Window owner = null)
        {
            this.InitializeComponent();

            // The same collection instance is the DataContext and LogEntries. Filtering clears and
            // refills it in place, so the binding never needs to be reset.
            DataContext = LogEntries = new ObservableCollection<LogEntry>();
            this.TypeComboboxEdit.ItemsSource = EnumHelper.GetValues<LogType>().ToList();

            // Null, empty or whitespace-only values keep the XAML defaults.
            if (!string.IsNullOrWhiteSpace(title))
            {
                Title = title;
            }
            if (!string.IsNullOrWhiteSpace(message))
            {
                this.Header.Text = message;
            }
            if (height.HasValue)
            {
                Height = height.Value;
            }
            if (width.HasValue)
            {
                Width = width.Value;
            }
            // With an owner the window centres on it; without one it centres on the screen.
            if (owner != null)
            {
                Owner = owner;
                WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            else
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
        }

        /// <summary>
        /// Replaces all previous entries rather than appending. Passing null sets AllEntries to
        /// null, and the filter step then returns early, so the entries already shown remain.
        /// </summary>
        public void AddLogEntries(IEnumerable<LogEntry> logEntries)
        {
            AllEntries = logEntries != null ? logEntries.ToList() : null;
            ApplyFilterAndBindEntries();
        }

        public void AddLogEntries(IEnumerable<ZensaniaDataTransfer.DTO.Common.LogEntry> logEntries)
        {
            // Copies each DTO into a local LogEntry, renaming Timestamp to TimeStamp and mapping
            // the type through ConverterLogType.
            AllEntries = logEntries != null ? logEntries.Select(x => new LogEntry { Message = x.Message, TimeStamp = x.Timestamp, Type = this.ConverterLogType(x.Type) }).ToList() : null;
            ApplyFilterAndBindEntries();
        }

        private void ApplyFilterAndBindEntries()
        {
            if (AllEntries == null)
            {
                return;
            }

            var q = AllEntries.AsQueryable();

            if (!string.IsNullOrWhiteSpace(SearchFor.Text))
            {
                // A case-insensitive substring match. While a search is active, entries with a
                // blank message never match.
                q = q.Where(x => !string.IsNullOrWhiteSpace(x.Message) && x.Message.ToLowerInvariant().Contains(SearchFor.Text.ToLowerInvariant()));
            }

            // With nothing selected the type filter is skipped and every type passes. Otherwise an
            // entry passes only if its Type is one of the selected values.
            if (TypeComboboxEdit.SelectedItems?.Any() == true)
            {
                q = q.Where(x => TypeComboboxEdit.SelectedItems.Select(y => (LogType)y).Contains(x.Type));
            }

            if (DateFrom.EditValue != null)
            {
                // Both date bounds are inclusive; the DateTo covers its whole day.
                q = q.Where(x => (DateTime)DateFrom.EditValue <= x.TimeStamp);
            }

            if (DateTo.EditValue != null)
            {
                // The bound is moved to midnight starting the next day, so an entry at any time on
                // the chosen day passes.
                q = q.Where(x => ((DateTime)DateTo.EditValue).Date.AddDays(1) > x.TimeStamp);
            }

            // The query is materialised here on the calling thread, so the deferred work only
            // touches this snapshot.
            var logEntries = q?.ToList();

            Task.Factory.StartNew(() =>
            {
                // The clear and re-add run through the Dispatcher because LogEntries is bound to
                // the UI. Each Add raises its own change notification.
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                {
                    this.LogEntries.Clear();

                    if (logEntries?.Any() == true)
                    {
                        logEntries.ForEach(x => this.LogEntries.Add(x));
                    }
                }));
            });
        }

        /// <summary>
        /// Error and SoftError both become Error. Info and any unlisted value become Neutral.
        /// </summary>
        private LogType ConverterLogType(ZensaniaDataTransfer.DTO.Common.LogEntry.LogType type)
        {
            switch (type)
            {
                case ZensaniaDataTransfer.DTO.Common.LogEntry.LogType.Debug:
                    return LogType.Debug;
                case ZensaniaDataTransfer.DTO.Common.LogEntry.LogType.Error:
                    return LogType.Error;
                case ZensaniaDataTransfer.DTO.Common.LogEntry.LogType.Info:
                    return LogType.Neutral;
                case ZensaniaDataTransfer.DTO.Common.LogEntry.LogType.SoftError:
                    return LogType.Error;
                case ZensaniaDataTransfer.DTO.Common.LogEntry.LogType.Warning:
                    return LogType.Warning;
                case ZensaniaDataTransfer.DTO.Common.LogEntry.LogType.Success:
                    return LogType.Success;
                default:
                    return LogType.Neutral;
            }
        }

        /// <summary>
        /// Each of the following handlers reruns the whole filter from AllEntries with the current
        /// control values.
        /// </summary>
        private void DateFrom_OnEditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            ApplyFilterAndBindEntries();
        }

        private void DateTo_OnEditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            ApplyFilterAndBindEntries();
        }

        private void SearchFor_OnKeyDown(object sender, EditValueChangedEventArgs editValueChangedEventArgs)
        {
            ApplyFilterAndBindEntries();
        }

        private void TypeComboboxEdit_OnEditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            ApplyFilterAndBindEntries();
        }
    }
}
