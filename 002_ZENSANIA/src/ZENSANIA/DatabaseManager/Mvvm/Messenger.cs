/*
 * Routes messages from senders to handlers registered per message type, so neither side needs a
 * reference to the other. Register wraps each typed handler in an object-taking action and stores
 * it with its recipient in a per-type list, all under one lock. Send copies every subscription
 * whose registered type is the message's type or a base type or interface of it, then runs the
 * handlers outside the lock. A Send made from inside a handler on the same thread is deferred
 * until the outermost Send on that thread has run its own handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZENSANIA.DatabaseManager.Mvvm
{
    /// <summary>
    /// Provides a lightweight publish/subscribe mechanism that allows MVVM
    /// components to communicate without referring to each other directly.
    /// </summary>
    public class Messenger : IMessenger
    {
        /// <summary>
        /// Guards _subscriptions. Handlers never run while this lock is held, so a handler may call
        /// Register or Unregister without deadlocking.
        /// </summary>
        private readonly object _lock = new object();
        private readonly Dictionary<Type, List<Subscription>> _subscriptions = new Dictionary<Type, List<Subscription>>();

        /// <summary>
        /// Per-thread count of Sends that are currently running; 0 means no dispatch is in progress
        /// on this thread.
        /// </summary>
        [ThreadStatic]
        private static int _dispatchDepth;

        /// <summary>
        /// Per-thread FIFO of deferred dispatches, created on the first re-entrant Send.
        /// </summary>
        [ThreadStatic]
        private static Queue<Action> _dispatchQueue;

        /// <summary>
        /// Gets the default <see cref="Messenger"/> instance.
        /// </summary>
        public static IMessenger Default
        {
            get { return DefaultInstance.Value; }
        }

        private sealed class Subscription
        {
            public Action<object> Action { get; init; }
            public object Recipient { get; init; }
        }

        private static readonly Lazy<Messenger> DefaultInstance = new Lazy<Messenger>(() => new Messenger());

        /// <inheritdoc/>
        public void Register<TMessage>(object recipient, Action<TMessage> action)
        {
            if (recipient == null)
            {
                throw new ArgumentNullException(nameof(recipient));
            }

            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }

            Type messageType = typeof(TMessage);

            lock (_lock)
            {
                // A list is created the first time a type is registered and is kept even after
                // Unregister empties it.
                if (!_subscriptions.TryGetValue(messageType, out List<Subscription> targets))
                {
                    targets = new List<Subscription>();
                    _subscriptions[messageType] = targets;
                }

                // Registering the same recipient and handler twice adds two entries, so that
                // handler runs twice for each message.
                targets.Add(new Subscription
                {
                    Recipient = recipient,
                    Action = message => action((TMessage)message)
                });
            }
        }

        /// <inheritdoc/>
        public void Send<TMessage>(TMessage message)
        {
            // A null message is matched on its declared type, so listeners learn that a selection
            // was cleared.
            Type runtimeType = message?.GetType() ?? typeof(TMessage);
            List<Subscription> targets;

            // Example: handlers registered for MessageBase and for NotificationMessage both
            // receive Send(new NotificationMessage(...)), because
            // MessageBase.IsAssignableFrom(typeof(NotificationMessage)) is true. An Unregister
            // made while handlers run does not change this copy.
            lock (_lock)
            {
                // Snapshot matching subscriptions so handlers may (un)subscribe safely
                targets = _subscriptions
                    .Where(entry => entry.Key.IsAssignableFrom(runtimeType))
                    .SelectMany(entry => entry.Value)
                    .ToList();
            }

            Action invoke = () =>
            {
                foreach (Subscription subscription in targets)
                {
                    subscription.Action(message);
                }
            };

            // Re-entrant messages are queued and dispatched once the outer send finishes
            if (_dispatchDepth > 0)
            {
                (_dispatchQueue ??= new Queue<Action>()).Enqueue(invoke);
                return;
            }

            // The depth is raised before the handlers run so that nested Sends see a value above
            // 0. The loop then also drains actions queued by queued actions, in FIFO order.
            _dispatchDepth++;
            try
            {
                invoke();

                while (_dispatchQueue is { Count: > 0 })
                {
                    _dispatchQueue.Dequeue()();
                }
            }
            finally
            {
                _dispatchDepth--;
            }
        }

        /// <inheritdoc/>
        public void Unregister(object recipient)
        {
            if (recipient == null)
            {
                return;
            }

            lock (_lock)
            {
                foreach (List<Subscription> list in _subscriptions.Values)
                {
                    list.RemoveAll(subscription => Equals(subscription.Recipient, recipient));
                }
            }
        }

        /// <inheritdoc/>
        public void Unregister<TMessage>(object recipient)
        {
            if (recipient == null)
            {
                return;
            }

            lock (_lock)
            {
                // Only the exact TMessage key is checked; a subscription registered under a base
                // type or interface is left in place.
                if (_subscriptions.TryGetValue(typeof(TMessage), out List<Subscription> targets))
                {
                    targets.RemoveAll(subscription => Equals(subscription.Recipient, recipient));
                }
            }
        }
    }
}
