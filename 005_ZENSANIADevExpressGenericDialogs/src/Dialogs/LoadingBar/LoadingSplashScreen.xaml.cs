using ZENSANIA.DevExpressGenericDialogs.Model;

namespace ZENSANIA.DevExpressGenericDialogs.Dialogs.LoadingBar
{
    /// <summary>
    ///     The loading splash window: status text and progress bound to the <see cref="LoadingSplashScreenViewModel"/>
    ///     that the splash screen manager sets as data context, and the given buttons below.
    /// </summary>
    public partial class LoadingSplashScreen
    {
        /// <summary>
        ///     Build the window with its buttons.
        /// </summary>
        public LoadingSplashScreen(List<LoadingBarButton> buttons = null)
        {
            InitializeComponent();
            foreach (var loadingBarButton in buttons ?? new List<LoadingBarButton>())
            {
                var button = new Button
                {
                    Content = loadingBarButton.ButtonText ?? "Cancel",
                    Visibility = loadingBarButton.Visible ? Visibility.Visible : Visibility.Collapsed,
                    Margin = new Thickness(5, 0, 5, 0),
                    MinWidth = 75
                };
                if (loadingBarButton.Width > 0)
                {
                    button.Width = loadingBarButton.Width;
                }

                if (loadingBarButton.Height > 0)
                {
                    button.Height = loadingBarButton.Height;
                }

                button.Click += (sender, args) => loadingBarButton.OnClick?.Invoke();
                Footer.Children.Add(button);
            }
        }
    }
}
