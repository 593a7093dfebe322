/*
 * Backs the main window's layout. At construction it reads the window's size, position and state,
 * three column widths and whether the status panel is expanded from the UI state store reached
 * through ViewModelLocator. It checks each value and falls back to a default where a value is
 * missing or out of range. Each bound property writes its new value back to the same store under
 * its own name as soon as it changes. Commands restore and activate the window through a messenger
 * message, shut the application down, and on load can restore a backup file passed as the first
 * startup argument.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using ZENSANIA.DatabaseManager.Helper;
using ZENSANIA.DatabaseManager.Model;
using ZENSANIA.DatabaseManager.Mvvm;
using ZENSANIA.SqlServerAndDatabaseHelper;
using System.Security.Principal;
using ZENSANIA.DatabaseManager.Contracts.Model;
using WindowState = System.Windows.WindowState;

namespace ZENSANIA.DatabaseManager.ViewModel;

public class MainViewModel : ViewModelBase
{
    private RelayCommand _restoreMainWindow;

    /// <summary>
    /// LoadUiState replaces these starting values in the constructor. Width and height fall back to
    /// the same 1200 by 800 there, while left and top keep 100 when no stored value parses.
    /// </summary>
    private double _windowWidth = 1200;
    private double _windowHeight = 800;
    private double _windowLeft = 100;
    private double _windowTop = 100;
    private WindowState _windowState = WindowState.Maximized;

    /// <summary>
    /// The same star values are passed to ParseGridLength as fallbacks, so a missing stored width
    /// gives the same layout as a first start.
    /// </summary>
    private GridLength _sqlServersWidth = new GridLength(1.2, GridUnitType.Star);
    private GridLength _databasesWidth = new GridLength(1.6, GridUnitType.Star);
    private GridLength _serverDirectoriesWidth = new GridLength(2, GridUnitType.Star);
    private bool _isStatusExpanded = true;

    public MainViewModel()
    {
        // LoadUiState writes the fields directly, not through the properties, so loading raises no
        // change notifications and writes nothing back to the store.
        LoadUiState();
    }

    private void LoadUiState()
    {
        var uiState = new ViewModelLocator().UiState;
        
        const double defaultWidth = 1200;
        const double defaultHeight = 800;

        // Both a missing or non-numeric value and a width of zero or less give 1200. For example,
        // "-5" parses but is replaced. The parse uses the current culture, as the setter's
        // ToString does.
        if (double.TryParse(uiState.GetValue(UiStateArea.MainWindow, "WindowWidth"), out var width))
        {
            if (width <= 0) width = defaultWidth;
            _windowWidth = width;
        }
        else
            _windowWidth = defaultWidth;

        if (double.TryParse(uiState.GetValue(UiStateArea.MainWindow, "WindowHeight"), out var height))
        {
            if (height <= 0) height = defaultHeight;
            _windowHeight = height;
        }
        else
            _windowHeight = defaultHeight;

        // Left and top take any parsed number here, negative ones included; the virtual screen
        // check below decides whether they are kept.
        if (double.TryParse(uiState.GetValue(UiStateArea.MainWindow, "WindowLeft"), out var left))
            _windowLeft = left;
        
        if (double.TryParse(uiState.GetValue(UiStateArea.MainWindow, "WindowTop"), out var top))
            _windowTop = top;

        // Enum.TryParse also accepts a numeric string; anything it rejects gives Maximized.
        if (Enum.TryParse(uiState.GetValue(UiStateArea.MainWindow, "WindowState"), out WindowState state))
            _windowState = state;
        else
            _windowState = WindowState.Maximized;

        var virtualScreenLeft = SystemParameters.VirtualScreenLeft;
        var virtualScreenTop = SystemParameters.VirtualScreenTop;
        var virtualScreenWidth = SystemParameters.VirtualScreenWidth;
        var virtualScreenHeight = SystemParameters.VirtualScreenHeight;

        const double minVisibleArea = 100;

        // Only the top-left corner is checked, and it must lie at least 100 units inside the right
        // and bottom edges of the combined monitors. For example, with a virtual screen at 0 that
        // is 1920 wide, a left of 0 to 1820 is kept, while 1900 resets both coordinates to
        // 100,100.
        if (_windowLeft < virtualScreenLeft || _windowLeft > virtualScreenLeft + virtualScreenWidth - minVisibleArea ||
            _windowTop < virtualScreenTop || _windowTop > virtualScreenTop + virtualScreenHeight - minVisibleArea)
        {
            _windowLeft = 100;
            _windowTop = 100;
        }

        // The widths are stored as text by GridLengthToString and read back here.
        _sqlServersWidth = ParseGridLength(uiState.GetValue(UiStateArea.MainWindow, "SqlServersWidth"), new GridLength(1.2, GridUnitType.Star));
        _databasesWidth = ParseGridLength(uiState.GetValue(UiStateArea.MainWindow, "DatabasesWidth"), new GridLength(1.6, GridUnitType.Star));
        _serverDirectoriesWidth = ParseGridLength(uiState.GetValue(UiStateArea.MainWindow, "ServerDirectoriesWidth"), new GridLength(2, GridUnitType.Star));

        // A missing or unparsable value leaves the panel expanded.
        if (bool.TryParse(uiState.GetValue(UiStateArea.MainWindow, "IsStatusExpanded"), out var isStatusExpanded))
            _isStatusExpanded = isStatusExpanded;
        else
            _isStatusExpanded = true;
    }

    /// <summary>
    /// Reads the text that GridLengthToString writes. "n*" becomes n stars, a lone "*" becomes one
    /// star, "Auto" in any case becomes Auto, and a plain number becomes pixels, all using
    /// invariant culture. For example, "1.6*" gives 1.6 stars and "abc" gives defaultLength.
    /// </summary>
    private GridLength ParseGridLength(string val, GridLength defaultLength)
    {
        if (string.IsNullOrEmpty(val)) return defaultLength;
        // The try covers GridLength's constructor, which throws for negative, NaN or infinite
        // values. For example, "-3" parses as a number but ends in the catch and returns the
        // default.
        try
        {
            if (val.EndsWith("*"))
            {
                // A lone "*" is handled first because val[..^1] would be empty and fail to parse.
                if (val == "*") return new GridLength(1, GridUnitType.Star);
                // If the number before the star does not parse, the text still ends in "*", so the
                // Auto and pixel checks below also fail and the default is returned.
                if (double.TryParse(val[..^1], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out double d))
                    return new GridLength(d, GridUnitType.Star);
            }
            if (val.Equals("Auto", StringComparison.OrdinalIgnoreCase))
                return GridLength.Auto;
            if (double.TryParse(val, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out double pixel))
                return new GridLength(pixel, GridUnitType.Pixel);
        }
        catch { }
        return defaultLength;
    }

    /// <summary>
    /// Writes a width with invariant culture so the decimal point is always '.' and ParseGridLength
    /// reads it back unchanged. For example, 1.2 stars becomes "1.2*", and 250 pixels becomes
    /// "250".
    /// </summary>
    private string GridLengthToString(GridLength length)
    {
        if (length.IsStar) return length.Value.ToString(System.Globalization.CultureInfo.InvariantCulture) + "*";
        if (length.IsAuto) return "Auto";
        return length.Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Every property below follows the same order: ignore an unchanged value, store it, notify
    /// bindings, then write it to the UI state store. A move or resize is therefore saved at once
    /// rather than on close.
    /// </summary>
    public double WindowWidth
    {
        get => _windowWidth;
        set
        {
            if (Equals(_windowWidth, value)) return;
            _windowWidth = value;
            RaisePropertyChanged(() => WindowWidth);
            var uiState = new ViewModelLocator().UiState;
            uiState.SetValue(UiStateArea.MainWindow, "WindowWidth", value.ToString());
        }
    }

    public double WindowHeight
    {
        get => _windowHeight;
        set
        {
            if (Equals(_windowHeight, value)) return;
            _windowHeight = value;
            RaisePropertyChanged(() => WindowHeight);
            var uiState = new ViewModelLocator().UiState;
            uiState.SetValue(UiStateArea.MainWindow, "WindowHeight", value.ToString());
        }
    }

    public double WindowLeft
    {
        get => _windowLeft;
        set
        {
            if (Equals(_windowLeft, value)) return;
            _windowLeft = value;
            RaisePropertyChanged(() => WindowLeft);
            var uiState = new ViewModelLocator().UiState;
            uiState.SetValue(UiStateArea.MainWindow, "WindowLeft", value.ToString());
        }
    }

    public double WindowTop
    {
        get => _windowTop;
        set
        {
            if (Equals(_windowTop, value)) return;
            _windowTop = value;
            RaisePropertyChanged(() => WindowTop);
            var uiState = new ViewModelLocator().UiState;
            uiState.SetValue(UiStateArea.MainWindow, "WindowTop", value.ToString());
        }
    }

    /// <summary>
    /// Saved as the enum name, such as "Maximized", which Enum.TryParse reads back.
    /// </summary>
    public WindowState WindowState
    {
        get => _windowState;
        set
        {
            if (Equals(_windowState, value)) return;
            _windowState = value;
            RaisePropertyChanged(() => WindowState);
            var uiState = new ViewModelLocator().UiState;
            uiState.SetValue(UiStateArea.MainWindow, "WindowState", value.ToString());
        }
    }

    /// <summary>
    /// GridLength equality compares both value and unit, so 2* and 2 pixels count as different and
    /// are both saved.
    /// </summary>
    public GridLength SqlServersWidth
    {
        get => _sqlServersWidth;
        set
        {
            if (Equals(_sqlServersWidth, value)) return;
            _sqlServersWidth = value;
            RaisePropertyChanged(() => SqlServersWidth);
            var uiState = new ViewModelLocator().UiState;
            uiState.SetValue(UiStateArea.MainWindow, "SqlServersWidth", GridLengthToString(value));
        }
    }

    public GridLength DatabasesWidth
    {
        get => _databasesWidth;
        set
        {
            if (Equals(_databasesWidth, value)) return;
            _databasesWidth = value;
            RaisePropertyChanged(() => DatabasesWidth);
            var uiState = new ViewModelLocator().UiState;
            uiState.SetValue(UiStateArea.MainWindow, "DatabasesWidth", GridLengthToString(value));
        }
    }

    public GridLength ServerDirectoriesWidth
    {
        get => _serverDirectoriesWidth;
        set
        {
            if (Equals(_serverDirectoriesWidth, value)) return;
            _serverDirectoriesWidth = value;
            RaisePropertyChanged(() => ServerDirectoriesWidth);
            var uiState = new ViewModelLocator().UiState;
            uiState.SetValue(UiStateArea.MainWindow, "ServerDirectoriesWidth", GridLengthToString(value));
        }
    }

    /// <summary>
    /// Saved as "True" or "False", which bool.TryParse accepts.
    /// </summary>
    public bool IsStatusExpanded
    {
        get => _isStatusExpanded;
        set
        {
            if (Equals(_isStatusExpanded, value)) return;
            _isStatusExpanded = value;
            RaisePropertyChanged(() => IsStatusExpanded);
            var uiState = new ViewModelLocator().UiState;
            uiState.SetValue(UiStateArea.MainWindow, "IsStatusExpanded", value.ToString());
        }
    }

    /// <summary>
    /// Created on first use and cached; it can always execute.
    /// </summary>
    public RelayCommand RestoreMainWindow =>
    _restoreMainWindow ?? (_restoreMainWindow = new RelayCommand(RestoreMainWindow_Execute, () => true));

    private void RestoreMainWindow_Execute()
    {
        // The view model holds no window reference, so it sends an action for the holder of the
        // main window to run. Show makes a hidden window visible, only a minimized window is set
        // back to Normal so a maximized one stays maximized, and Activate brings it to the
        // foreground.
        MessengerInstance.Send(new ModifyMainWindow(window =>
        {
            window.Show();
            if (window.WindowState == WindowState.Minimized)
                window.WindowState = WindowState.Normal;
            window.Activate();
        }));
    }

    private RelayCommand _closeApplication;
    public RelayCommand CloseApplication =>
        _closeApplication ?? (_closeApplication = new RelayCommand(CloseApplication_Execute, () => true));

    private void CloseApplication_Execute()
    {
        Application.Current.Shutdown();
    }

    private RelayCommand _loadedCommand;
    public RelayCommand LoadedCommand =>
        _loadedCommand ?? (_loadedCommand = new RelayCommand(() =>
        {
            InitialLoadExecute();
        }, () => true));

    private static void InitialLoadExecute()
    {
        // The flag is cleared first, whether or not a backup file follows.
        App.InitialLoad = false;

        // Only the first startup argument is used. Null arguments, a blank value or a path that
        // does not exist start nothing.
        string backupFile = App.StartupArgs?.FirstOrDefault();
        if (!string.IsNullOrWhiteSpace(backupFile) && System.IO.File.Exists(backupFile))
        {
            Task.Factory.StartNew(() =>
            {
                // The two-second wait runs on a pool thread, so the load handler returns at once.
                // The restore is then marshalled to the UI thread through InvokeIfRequired.
                System.Threading.Thread.Sleep(2000);
                ThreadingHelper.InvokeIfRequired(() =>
                {
                    var vm = new ViewModelLocator().MainRibbonPage;
                    vm.RestoreDatabaseWithPath(backupFile);
                    // Clearing the arguments after the restore means a later run of this method
                    // finds no file and does not restore it again.
                    App.StartupArgs = null;
                });
            });
        }
    }
}
