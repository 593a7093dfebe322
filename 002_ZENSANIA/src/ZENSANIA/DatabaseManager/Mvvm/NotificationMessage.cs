namespace ZENSANIA.DatabaseManager.Mvvm
{
    /// <summary>
    /// Provides a message that carries a textual notification.
    /// </summary>
    public class NotificationMessage : MessageBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NotificationMessage"/> class.
        /// </summary>
        /// <param name="notification">The notification text.</param>
        public NotificationMessage(string notification)
        {
            // Leaves Sender null.
            Notification = notification;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NotificationMessage"/> class.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="notification">The notification text.</param>
        public NotificationMessage(object sender, string notification)
            : base(sender)
        {
            Notification = notification;
        }

        /// <summary>
        /// Gets the notification text.
        /// </summary>
        /// <value>The notification text.</value>
        public string Notification { get; }
    }
}
