// Stand-in for the ToastNotifications library (not served by the package registry): the four message
// kinds a notifier shows.
using ToastNotifications.Core;

namespace ToastNotifications.Messages
{
    public static class NotifierExtensions
    {
        public static void ShowInformation(this Notifier notifier, string message, MessageOptions options)
        {
            notifier.Notify("Information", message, options);
        }

        public static void ShowSuccess(this Notifier notifier, string message, MessageOptions options)
        {
            notifier.Notify("Success", message, options);
        }

        public static void ShowWarning(this Notifier notifier, string message, MessageOptions options)
        {
            notifier.Notify("Warning", message, options);
        }

        public static void ShowError(this Notifier notifier, string message, MessageOptions options)
        {
            notifier.Notify("Error", message, options);
        }
    }
}
