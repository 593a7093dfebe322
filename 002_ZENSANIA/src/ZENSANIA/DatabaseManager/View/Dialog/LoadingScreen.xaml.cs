/*
 * DevExpress splash window whose ISplashScreen members are left empty, so calling them does
 * nothing.
 */
using DevExpress.Xpf.Core;

namespace ZENSANIA.DatabaseManager.View.Dialog;
public partial class LoadingScreen : SplashScreenWindow, ISplashScreen {
    public LoadingScreen() {
        InitializeComponent();
    }

    public void CloseSplashScreen() { }
    public void Progress(double value) { }
    public void SetProgressState(bool isIndeterminate) { }
}
