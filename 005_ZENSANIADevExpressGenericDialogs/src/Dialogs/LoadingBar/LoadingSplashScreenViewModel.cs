using DevExpress.Mvvm;

namespace ZENSANIA.DevExpressGenericDialogs.Dialogs.LoadingBar
{
    /// <summary>
    /// Splash screen view model that adds a TopMost flag which raises change notification, so a
    /// bound window can follow it at runtime.
    /// </summary>
    public class LoadingSplashScreenViewModel : DXSplashScreenViewModel
    {
        private bool _topMost;

        /// <summary>
        /// Wenn True, wird das Loading Fenster über alles andere gelegt
        /// </summary>
        public bool TopMost
        {
            get => _topMost;
            set
            {
                _topMost = value;
                RaisePropertyChanged(() => TopMost);
            }
        }
    }
}
