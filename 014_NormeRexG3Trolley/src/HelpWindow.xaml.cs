using System.Windows;
using Microsoft.Web.WebView2.Core;
using NormeRex.G3.Trolley.Services.Help;
using NormeRex.G3.Trolley.Settings;

namespace NormeRex.G3.Trolley;

/// <summary>
/// Shows the bundled user guide: the Markdown pages are rendered to a temporary site that the
/// browser control serves under https://trolley.help/.
/// </summary>
public partial class HelpWindow : Window
{
    private readonly ThemePreference _themePreference;

    /// <summary>
    /// The page colours follow the given theme; Auto follows the system.
    /// </summary>
    public HelpWindow(ThemePreference themePreference)
    {
        InitializeComponent();
        _themePreference = themePreference;
        Loaded += OnLoadedAsync;
    }

    private async void OnLoadedAsync(object sender, RoutedEventArgs e)
    {
        try
        {
            await HelpView.EnsureCoreWebView2Async();
            HelpView.CoreWebView2.Profile.PreferredColorScheme = _themePreference switch
            {
                ThemePreference.Light => CoreWebView2PreferredColorScheme.Light,
                ThemePreference.Dark => CoreWebView2PreferredColorScheme.Dark,
                _ => CoreWebView2PreferredColorScheme.Auto,
            };
            HelpView.CoreWebView2.SetVirtualHostNameToFolderMapping(
                HelpSitePublisher.VirtualHostName,
                new HelpSitePublisher().PublishSite(),
                CoreWebView2HostResourceAccessKind.Allow);
            HelpView.CoreWebView2.Navigate(HelpSitePublisher.IntroductionUrl);
        }
        catch (Exception ex)
        {
            MessageBox.Show(this, "The help could not be shown: " + ex.Message, Title, MessageBoxButton.OK, MessageBoxImage.Error);
            Close();
        }
    }
}
