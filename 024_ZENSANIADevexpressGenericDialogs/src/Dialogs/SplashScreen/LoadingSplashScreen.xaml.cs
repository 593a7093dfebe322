/*
 * Code-behind for a loading splash control that can show a custom message in its Info text element
 * instead of the markup's text.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZENSANIA.DevexpressGenericDialogsCore.Dialogs.SplashScreen
{
    /// <summary>
    /// Interaction logic for LoadingSplashScreen.xaml
    /// </summary>
    public partial class LoadingSplashScreen : UserControl
    {
        public LoadingSplashScreen()
        {
            InitializeComponent();
            if (!string.IsNullOrWhiteSpace(CustomLoadingText))
            {
                Info.Text = CustomLoadingText;
            }
        }

        private string customLoadingText;

        public string CustomLoadingText
        {
            get { return customLoadingText; }
            set
            {
                customLoadingText = value;
                // Null or whitespace values are stored but leave the shown text unchanged.
                if (!string.IsNullOrWhiteSpace(value))
                {
                    Info.Text = value;
                }
            }
        }
    }
}
