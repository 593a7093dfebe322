/*
 * A searchable picker: a text box filters ItemsSource, a popup list shows the matches, and
 * choosing a match sets the two-way SelectedItem and writes its display text back into the box.
 * The display text is the public property named by DisplayMemberPath, read by reflection, or
 * ToString when the path is blank. Typing text that no longer equals the selected item's display
 * text clears SelectedItem. Writes that the control makes itself are wrapped in
 * _isUpdatingSearchText so the TextChanged handler does not treat them as typing. Down, Up, Enter
 * and Escape move through, commit and close the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace NormeRex.G3.Trolley.Controls;

public partial class SearchableComboBox : UserControl
{
    public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(nameof(ItemsSource), typeof(IEnumerable), typeof(SearchableComboBox), new PropertyMetadata(null, OnItemsSourceChanged));
    /// <summary>
    /// Two-way by default, so a plain binding receives the user's pick without setting Mode.
    /// </summary>
    public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(nameof(SelectedItem), typeof(object), typeof(SearchableComboBox), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedItemChanged));
    public static readonly DependencyProperty DisplayMemberPathProperty = DependencyProperty.Register(nameof(DisplayMemberPath), typeof(string), typeof(SearchableComboBox), new PropertyMetadata(string.Empty, OnDisplayMemberPathChanged));
    public static readonly DependencyProperty WatermarkProperty = DependencyProperty.Register(nameof(Watermark), typeof(string), typeof(SearchableComboBox), new PropertyMetadata("Type to search"));

    /// <summary>
    /// True only while the control itself assigns SearchTextBox.Text; TextChanged returns early
    /// during those writes.
    /// </summary>
    private bool _isUpdatingSearchText;
    /// <summary>
    /// An IList source is kept as is; any other enumerable is copied once when it is set, and null
    /// becomes an empty list. No change notification is watched, so edits inside a list show only
    /// at the next refresh.
    /// </summary>
    private IList _sourceItems = new List<object>();

    public SearchableComboBox()
    {
        InitializeComponent();
        // The text starts empty, so the watermark is shown from the start.
        UpdateWatermarkVisibility();
    }

    public IEnumerable? ItemsSource
    {
        get => (IEnumerable?)GetValue(ItemsSourceProperty);
        set => SetValue(ItemsSourceProperty, value);
    }

    public object? SelectedItem
    {
        get => GetValue(SelectedItemProperty);
        set => SetValue(SelectedItemProperty, value);
    }

    public string? DisplayMemberPath
    {
        get => (string?)GetValue(DisplayMemberPathProperty);
        set => SetValue(DisplayMemberPathProperty, value);
    }

    public string? Watermark
    {
        get => (string?)GetValue(WatermarkProperty);
        set => SetValue(WatermarkProperty, value);
    }

    private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var control = (SearchableComboBox)d;
        control.OnItemsSourceChanged();
    }

    private static void OnSelectedItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var control = (SearchableComboBox)d;
        control.OnSelectedItemChanged(e.OldValue);
    }

    private static void OnDisplayMemberPathChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var control = (SearchableComboBox)d;
        // The list box shows items through the same path that the filter uses.
        control.ResultsListBox.DisplayMemberPath = control.DisplayMemberPath;
        control.RefreshFilteredItems();
        control.SyncSearchTextFromSelection();
    }

    private void OnItemsSourceChanged()
    {
        _sourceItems = ItemsSource is IList list ? list : ItemsSource?.Cast<object>().ToList() ?? new List<object>();

        ResultsListBox.DisplayMemberPath = DisplayMemberPath;
        RefreshFilteredItems();
        SyncSearchTextFromSelection();
    }

    private void OnSelectedItemChanged(object? previousSelectedItem)
    {
        if (ResultsListBox.SelectedItem != SelectedItem)
        {
            ResultsListBox.SelectedItem = SelectedItem;
        }

        SyncSearchTextFromSelection(previousSelectedItem);
    }

    /// <summary>
    /// With a selection, writes its display text under the guard and moves the caret to the end.
    /// Without one, clears the box only when the previous item's display text still equals the box
    /// text. Example: SelectedItem "Apple" set to null by a binding while the box reads "Apple"
    /// clears the box; typing "Appl" also nulls the selection but keeps "Appl", because "Apple"
    /// differs from it.
    /// </summary>
    private void SyncSearchTextFromSelection(object? previousSelectedItem = null)
    {
        if (SelectedItem is null)
        {
            if (!_isUpdatingSearchText &&
                previousSelectedItem is not null &&
                string.Equals(GetDisplayText(previousSelectedItem), SearchTextBox.Text, StringComparison.Ordinal))
            {
                ClearSearchText();
            }

            UpdateWatermarkVisibility();
            return;
        }

        // Because TextChanged returns early under this flag, the list is not refiltered here; that
        // happens on the next focus or keystroke.
        _isUpdatingSearchText = true;
        try
        {
            SearchTextBox.Text = GetDisplayText(SelectedItem);
            SearchTextBox.CaretIndex = SearchTextBox.Text.Length;
        }
        finally
        {
            _isUpdatingSearchText = false;
        }

        UpdateWatermarkVisibility();
    }

    /// <summary>
    /// Builds a fresh list each time, keeping items whose display text contains the filter.
    /// Example: items Apple and Banana with filter "an" give [Banana]; if SelectedItem is Apple,
    /// the list selection is cleared to -1.
    /// </summary>
    private void RefreshFilteredItems()
    {
        var filter = SearchTextBox.Text;
        var filteredItems = new List<object>();

        foreach (var item in _sourceItems)
        {
            if (SearchableListFilter.MatchesContains(GetDisplayText(item), filter))
            {
                filteredItems.Add(item);
            }
        }

        ResultsListBox.ItemsSource = filteredItems;

        if (SelectedItem is not null && filteredItems.Contains(SelectedItem))
        {
            ResultsListBox.SelectedItem = SelectedItem;
            return;
        }

        ResultsListBox.SelectedIndex = -1;
    }

    private string GetDisplayText(object? item)
    {
        if (item is null)
        {
            return string.Empty;
        }

        var displayMemberPath = DisplayMemberPath;
        if (string.IsNullOrWhiteSpace(displayMemberPath))
        {
            return item.ToString() ?? string.Empty;
        }

        // Only a public instance property with exactly this name is read, so "A.B" is not
        // resolved. A missing property gives empty text, which matches only a blank filter.
        var property = item.GetType().GetProperty(displayMemberPath, BindingFlags.Instance | BindingFlags.Public);
        return property?.GetValue(item)?.ToString() ?? string.Empty;
    }

    private void SearchTextBox_OnTextChanged(object sender, TextChangedEventArgs e)
    {
        if (_isUpdatingSearchText)
        {
            return;
        }

        // Text that departs from the selection's display text drops the selection. This runs
        // before the refilter, so the refilter sees the new state.
        if (SelectedItem is not null &&
            !string.Equals(GetDisplayText(SelectedItem), SearchTextBox.Text, StringComparison.Ordinal))
        {
            SelectedItem = null;
        }

        UpdateWatermarkVisibility();
        RefreshFilteredItems();

        // Whitespace-only text is not empty, so it leaves the popup open with every item, since a
        // blank filter matches all.
        if (string.IsNullOrEmpty(SearchTextBox.Text))
        {
            ResultsPopup.IsOpen = false;
            return;
        }

        ResultsPopup.IsOpen = ResultsListBox.Items.Count > 0;
    }

    /// <summary>
    /// Also opens the popup on an empty box, because an empty filter matches every item.
    /// </summary>
    private void SearchTextBox_OnGotFocus(object sender, RoutedEventArgs e)
    {
        RefreshFilteredItems();
        if (ResultsListBox.Items.Count > 0)
        {
            ResultsPopup.IsOpen = true;
        }
    }

    private void SearchTextBox_OnPreviewKeyDown(object sender, KeyEventArgs e)
    {
        switch (e.Key)
        {
            // When the popup is closed, the first press opens it and selects the first item. Later
            // presses advance the selection and stop at the last item.
            case Key.Down:
                if (!ResultsPopup.IsOpen && ResultsListBox.Items.Count > 0)
                {
                    ResultsPopup.IsOpen = true;
                    ResultsListBox.SelectedIndex = 0;
                }
                else if (ResultsListBox.SelectedIndex < ResultsListBox.Items.Count - 1)
                {
                    ResultsListBox.SelectedIndex++;
                }

                e.Handled = true;
                break;

            // Stops at the first item; the keys never return the selection to -1.
            case Key.Up:
                if (ResultsListBox.SelectedIndex > 0)
                {
                    ResultsListBox.SelectedIndex--;
                }

                e.Handled = true;
                break;

            // Commits only when the popup is open with an item highlighted; Enter is still handled
            // either way.
            case Key.Enter:
                if (ResultsPopup.IsOpen && ResultsListBox.SelectedItem is not null)
                {
                    CommitSelectionFromList();
                }

                e.Handled = true;
                break;

            // Restores the box to the selected item's text; with no selection, the typed text
            // stays.
            case Key.Escape:
                ResultsPopup.IsOpen = false;
                SyncSearchTextFromSelection();
                e.Handled = true;
                break;
        }
    }

    private void ResultsListBox_OnPreviewKeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Enter)
        {
            CommitSelectionFromList();
            e.Handled = true;
            return;
        }

        if (e.Key == Key.Escape)
        {
            // Focus first: its GotFocus reopens the popup, which is then closed.
            SearchTextBox.Focus();
            ResultsPopup.IsOpen = false;
            SyncSearchTextFromSelection();
            e.Handled = true;
        }
    }

    /// <summary>
    /// Fires after the click has changed the list's selection, so the clicked item is the one
    /// committed.
    /// </summary>
    private void ResultsListBox_OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
        if (ResultsListBox.SelectedItem is not null)
        {
            CommitSelectionFromList();
        }
    }

    /// <summary>
    /// Setting SelectedItem already syncs the text through OnSelectedItemChanged. Focus comes
    /// before closing the popup, as on the Escape path, because GotFocus reopens it.
    /// </summary>
    private void CommitSelectionFromList()
    {
        if (ResultsListBox.SelectedItem is not null)
        {
            SelectedItem = ResultsListBox.SelectedItem;
            SyncSearchTextFromSelection();
        }

        SearchTextBox.Focus();
        ResultsPopup.IsOpen = false;
    }

    private void UpdateWatermarkVisibility()
    {
        WatermarkTextBlock.Visibility = string.IsNullOrEmpty(SearchTextBox.Text)
            ? Visibility.Visible
            : Visibility.Collapsed;
    }

    /// <summary>
    /// The guard keeps this clear from running the typing path in SearchTextBox_OnTextChanged.
    /// </summary>
    private void ClearSearchText()
    {
        _isUpdatingSearchText = true;
        try
        {
            SearchTextBox.Text = string.Empty;
        }
        finally
        {
            _isUpdatingSearchText = false;
        }
    }
}
