using System;

namespace ZENSANIA.DatabaseManager.Mvvm
{
    /// <summary>
    /// Publish/subscribe channel between MVVM components.
    /// </summary>
    public interface IMessenger
    {
        /// <summary>
        /// Registers the recipient's action for messages of type <typeparamref name="TMessage"/> (and derived types).
        /// </summary>
        void Register<TMessage>(object recipient, Action<TMessage> action);

        /// <summary>
        /// Sends the message to every recipient registered for its type.
        /// </summary>
        void Send<TMessage>(TMessage message);

        /// <summary>
        /// Removes every registration of the recipient.
        /// </summary>
        void Unregister(object recipient);

        /// <summary>
        /// Removes the recipient's registrations for messages of type <typeparamref name="TMessage"/>.
        /// </summary>
        void Unregister<TMessage>(object recipient);
    }
}
