/*
 * Shows changelog entries in a DevExpress grid, taking them either from a ready parameter object
 * or from a JSON file that is read into a ChangelogDto. Both constructors store the parameter,
 * then run InitializeComponent, Initialize for the title and column headers, and BuildDetails to
 * bind the entries. Custom handlers sort and group the Version column through
 * ChangelogHelper.ParseVersion instead of plain text order, and a row button opens its Url through
 * the shell. When the file is missing or blank the parameter stays null, the grid stays empty and
 * DataValid returns false, so callers can check it before showing the window.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Data;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using ZENSANIA.DataTransfer.DTO.Changelog;
using ZENSANIA.DevExpressGenericDialogs.Helper;
using ZENSANIA.DevExpressGenericDialogs.Model;

namespace ZENSANIA.DevExpressGenericDialogs.Dialogs;

public partial class ChangelogDetailsDialog : DXWindow
{
    private readonly ChangelogDialogParameter? _parameter;

    public ChangelogDetailsDialog(ChangelogDialogParameter parameter)
    {
        _parameter = parameter;

        InitializeComponent();
        Initialize();
        BuildDetails();
    }

    /// <summary>
    /// A missing or whitespace-only file leaves _parameter null; malformed JSON makes
    /// JsonSerializer throw out of this constructor.
    /// </summary>
    public ChangelogDetailsDialog(string path, ChangelogDialogParameter? parameter = null)
    {
        parameter ??= new ChangelogDialogParameter();
        if (File.Exists(path))
        {
            var text = File.ReadAllText(path);
            if (!string.IsNullOrWhiteSpace(text))
            {
                var changelogs = JsonSerializer.Deserialize<ChangelogDto>(text, new JsonSerializerOptions
                {
                    ReferenceHandler = ReferenceHandler.Preserve,
                    AllowTrailingCommas = true,
                    WriteIndented = true
                });

                parameter.Changelogs = changelogs;
                _parameter = parameter;
            }
        }

        InitializeComponent();
        Initialize();
        BuildDetails();
    }

    /// <summary>
    /// True only when entries exist and at least one is present; null at any level gives false.
    /// </summary>
    public bool DataValid() => _parameter?.Changelogs?.ChangelogEntries?.Any() == true;

    public void Initialize()
    {
        // Every header falls back to an empty string, so a null parameter yields a blank title and
        // headers.
        Title = _parameter?.WindowTitle ?? "";
        DetailGridComponentColumn.Header = _parameter?.ColumnComponentHeader ?? "";
        DetailGridNumberColumn.Header = _parameter?.ColumnNumberHeader ?? "";
        DetailGridTitleColumn.Header = _parameter?.ColumnTitleHeader ?? "";
        DetailGridTypeColumn.Header = _parameter?.ColumnTypeHeader ?? "";
    }

    private void BuildDetails()
    {
        if (_parameter?.Changelogs?.ChangelogEntries?.Any() == true)
        {
            ChangelogDetailsGrid.ItemsSource = _parameter.Changelogs.ChangelogEntries;
        }

        // The first visible row is expanded, which opens the top group when the grid is grouped.
        ChangelogDetailsGrid.ExpandGroupRow(ChangelogDetailsGrid.GetRowHandleByVisibleIndex(0));
    }

    private void OnCustomColumnSort(object sender, CustomColumnSortEventArgs e)
    {
        // Only Version gets the parsed comparison; every other column keeps the grid's default
        // sort.
        if (e.Column.FieldName == "Version")
        {
            var version1 = ChangelogHelper.ParseVersion(e.Value1?.ToString());
            var version2 = ChangelogHelper.ParseVersion(e.Value2?.ToString());
            e.Result = version1.CompareTo(version2);
            e.Handled = true;
        }
    }

    private void OnGridCustomColumnGroup(object sender, CustomColumnSortEventArgs e)
    {
        var grid = sender as GridControl;
        if (e.Column.FieldName == "Version" && grid is not null)
        {
            // The versions are read from the row objects by list index, and a row that is not a
            // ChangelogEntryDto passes null to ParseVersion.
            var version1 =
                ChangelogHelper.ParseVersion((grid.GetRowByListIndex(e.ListSourceRowIndex1) as ChangelogEntryDto)?.Version);
            var version2 =
                ChangelogHelper.ParseVersion((grid.GetRowByListIndex(e.ListSourceRowIndex2) as ChangelogEntryDto)?.Version);

            e.Result = version1.CompareTo(version2);
            // The comparison is negated for descending order so that groups follow the direction
            // chosen by the user.
            if (e.SortOrder == ColumnSortOrder.Descending)
            {
                e.Result *= -1; // change the sort order 
            }

            e.Handled = true;
        }
    }

    /// <summary>
    /// The button Tag carries the Url of the entry's first linked element; empty or missing values
    /// open nothing.
    /// </summary>
    private void OpenLinkedElement(object sender, RoutedEventArgs e)
    {
        var tag = (sender as Button)?.Tag;
        if (tag is null)
        {
            return;
        }

        var address = tag.ToString();
        if (string.IsNullOrWhiteSpace(address))
        {
            return;
        }

        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(address)
        {
            UseShellExecute = true, // Necessary for the system to handle opening the link
            Verb = "open" // Specify the verb to use (here "open" works just as well)
        });
    }
}
