namespace ZENSANIA.DatabaseManager.Mvvm
{
    /// <summary>
    /// MessageBase is the basic implementation of a message. All application
    /// messages should derive from this.
    /// </summary>
    public class MessageBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MessageBase"/> class.
        /// </summary>
        public MessageBase()
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageBase"/> class.
        /// </summary>
        /// <param name="sender">The sender.</param>
        public MessageBase(object sender)
        {
            // The sender is stored only by the constructors and by derived classes, because the
            // setter is protected.
            Sender = sender;
        }


        /// <summary>
        /// Gets the sender.
        /// </summary>
        /// <value>The sender.</value>
        public object Sender { get; protected set; }
    }
}
