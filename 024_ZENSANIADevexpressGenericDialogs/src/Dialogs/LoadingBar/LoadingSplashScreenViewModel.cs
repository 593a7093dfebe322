/*
 * Turns LoadingBarButton descriptions into centered WPF buttons held in a bindable collection for
 * a DevExpress splash screen view model. The constructor creates the empty collection so AddButton
 * can append at once. Replacing Buttons raises a change notification, and additions notify through
 * the ObservableCollection itself.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DevExpress.Xpf.Core;
using ZENSANIA.DevexpressGenericDialogsCore.Model;
using Button = System.Windows.Controls.Button;

namespace ZENSANIA.DevexpressGenericDialogsCore.Dialogs.LoadingBar
{
    public class LoadingSplashScreenViewModel : SplashScreenViewModel
    {
        private ObservableCollection<Button> _buttons;

        public ObservableCollection<Button> Buttons
        {
            get => this._buttons;
            set
            {
                this._buttons = value;
                this.RaisePropertyChanged(() => this.Buttons);
            }
        }

        public void AddButton(LoadingBarButton button)
        {
            // A null ButtonText gives the label "Cancel".
            Button buttonToAdd = new Button
            {
                Content = button.ButtonText ?? "Cancel",
                HorizontalAlignment = HorizontalAlignment.Center,
            };
            // With no OnClick the button gets no click handler, so clicking it does nothing.
            if (button.OnClick != null)
                buttonToAdd.Click += (sender, args) =>
                {
                    button.OnClick.Invoke();
                };
            // Throws if Buttons has been set to null.
            Buttons.Add(buttonToAdd);
        }
        public LoadingSplashScreenViewModel()
        {
            Buttons = new ObservableCollection<Button>();
        }

    }
}
