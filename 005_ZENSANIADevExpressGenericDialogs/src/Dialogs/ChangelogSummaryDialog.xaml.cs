/*
 * Builds a changelog summary window in which the newest version's entry titles fill the current
 * panel, and every older version fills a second panel that the show-all button reveals. Changelogs
 * either arrive inside the parameter object or are read from a JSON file. Each constructor stores
 * the parameter and then calls InitializeComponent, Initialize and BuildSummary in that order,
 * because the last two write to elements that InitializeComponent creates. Callers can use
 * DataValid to learn whether there is anything worth showing.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using ZENSANIA.DevExpressGenericDialogs.Helper;
using ZENSANIA.DevExpressGenericDialogs.Model;

namespace ZENSANIA.DevExpressGenericDialogs.Dialogs;

/// <summary>
/// Interaction logic for ChangelogSummaryDialog.xaml
/// </summary>
public partial class ChangelogSummaryDialog
{


    /// <summary>
    /// Set only in the constructors, and it stays null when the path constructor finds no usable
    /// file, which is why every reader checks it with null-conditional access.
    /// </summary>
    private ChangelogDialogParameter _parameter;

     /// <summary>
        /// Konstruktor mit bereits übergebenen Changelogs
        /// </summary>
        public ChangelogSummaryDialog(ChangelogDialogParameter parameter)
        {
            _parameter = parameter;

            InitializeComponent();
            Initialize();
            BuildSummary();
        }

        /// <summary>
        /// Konstruktor zum Holen der Changelogs aus einem bestimmten Pfad
        /// </summary>
        public ChangelogSummaryDialog(string path, ChangelogDialogParameter parameter = null)
        {
            // This default object is stored only if the file exists and has non-blank content.
            // Otherwise _parameter remains null, so the window gets empty title and button texts
            // and an empty summary.
            if (parameter == null)
            {
                parameter = new ChangelogDialogParameter();
            }

            if (File.Exists(path))
            {
                var changelogFileJson = File.ReadAllText(path);

                if (!string.IsNullOrWhiteSpace(changelogFileJson))
                {
                    // ReferenceHandler.Preserve resolves $id/$ref metadata in the file.
                    // WriteIndented has no effect when reading.
                    var result = JsonSerializer.Deserialize<DataTransfer.DTO.Changelog.ChangelogDto>(
                        changelogFileJson, new JsonSerializerOptions
                        {
                            ReferenceHandler = ReferenceHandler.Preserve,
                            AllowTrailingCommas = true,
                            WriteIndented = true,
                        });

                    // A file whose content is the JSON literal null gives a null result here,
                    // which BuildSummary then treats as having no entries.
                    parameter.Changelogs = result;
                    _parameter = parameter;
                }
            }

            // This must run before Initialize and BuildSummary because they use ShowAllButton and
            // the summary panels.
            InitializeComponent();
            Initialize();
            BuildSummary();
        }

        public void Initialize()
        {
            Title = _parameter?.WindowTitle ?? string.Empty;
            ShowAllButton.Content = _parameter?.ShowAllButtonText ?? string.Empty;
        }

        public bool DataValid()
        {
            // Returns true only when at least one changelog entry exists. A null parameter, null
            // changelogs or a null entry list all give false.
            return _parameter?.Changelogs?.ChangelogEntries?.Any() ?? false;
        }

        private void BuildSummary()
        {
            //If there is less than one change than no dialog need
            if (_parameter?.Changelogs?.ChangelogEntries?.Any() != true)
            {
                return;
            }

            // Versions compare numerically, like in the details dialog, so "10.0" sorts above "9.0".
            var maxVersion = _parameter
                .Changelogs
                .ChangelogEntries
                .Select(x => x.Version)
                .Max(ChangelogHelper.VersionComparer);

            // The maximum comes from ChangelogHelper.VersionComparer. For example, "9.0", "10.0"
            // and "10.0" give "10.0", and both of its entries go into the current panel.
            BuildSummaryVersionBlock(maxVersion)
                .ForEach(x => this.SummaryPresenterCurrent.Children.Add(x));

            // Every other non-null version appears once, newest first. For "10.0", "9.0", "9.0"
            // and "8.1", the previous panel gets a 9.0 block and then an 8.1 block.
            foreach (var version in _parameter
                .Changelogs
                .ChangelogEntries
                .Where(x => x.Version != null && !x.Version.Equals(maxVersion))
                .Select(x => x.Version)
                .Distinct()
                .OrderByDescending(x => x, ChangelogHelper.VersionComparer))
            {
                BuildSummaryVersionBlock(version)
                    .ForEach(x => this.SummaryPresenterPrevious.Children.Add(x));
            }
        }

        /// <summary>
        /// Returns a bold header with the version, then one "- Title" line for each entry of that
        /// version, then an empty spacer with a 10-unit bottom margin that separates it from the
        /// next block.
        /// </summary>
        private List<FrameworkElement> BuildSummaryVersionBlock(string version)
        {
            var versionBlockElements = new List<FrameworkElement>
            {
                new TextBlock
                {
                    FontSize = 24,
                    FontWeight = FontWeights.Bold,
                    Text = version,
                    TextWrapping = TextWrapping.Wrap,
                },
            };

            // Entries are matched to the version by exact string equality, not by the version
            // comparer.
            foreach (var changelogEntry in _parameter.Changelogs.ChangelogEntries.Where(x => x.Version == version))
            {
                versionBlockElements.Add(new TextBlock
                {
                    Text = $"- {changelogEntry.Title}",
                });
            }

            versionBlockElements.Add(new TextBlock
            {
                Margin = new Thickness(0, 0, 0, 10),
            });
            return versionBlockElements;
        }

        /// <summary>
        /// Shows the older-version panel and collapses the button, so the panel can only be opened
        /// once.
        /// </summary>
        private void ShowAllButton_OnClick(object sender, RoutedEventArgs e)
        {
            ShowAllButton.Visibility = Visibility.Collapsed;
            SummaryPresenterPrevious.Visibility = Visibility.Visible;
        }
}
