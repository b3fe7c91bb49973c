// Replacement of NControl.Mvvm written for this project (the package is not served by the registry): the message hub.
using System;
using System.Collections.Generic;
using System.Linq;

namespace NControl.Mvvm
{
    public interface IMessageHub
    {
        /// <summary>Hands the message to every subscription whose message type it is (or derives from).</summary>
        void Publish<TMessage>(TMessage message);

        void Subscribe<TMessage>(object subscriber, Action<TMessage> handler);

        void Subscribe(object subscriber, Type messageType, Action<object> handler);

        /// <summary>Removes all subscriptions of the subscriber.</summary>
        void Unsubscribe(object subscriber);
    }

    /// <summary>
    /// Delivers published messages synchronously, on the publishing thread, in order of subscription.
    /// View models subscribe their [OnMessage] commands when created and are unsubscribed when the presenter
    /// dismisses their view.
    /// </summary>
    public class MessageHub : IMessageHub
    {
        readonly List<Subscription> _subscriptions = new List<Subscription>();

        public void Publish<TMessage>(TMessage message)
        {
            if (message == null)
                throw new ArgumentNullException(nameof(message));

            Subscription[] receivers;
            lock (_subscriptions)
                receivers = _subscriptions.Where(s => s.MessageType.IsInstanceOfType(message)).ToArray();

            foreach (var receiver in receivers)
            {
                // a receiver dropped by an earlier one (its view was dismissed) no longer gets the message
                bool active;
                lock (_subscriptions)
                    active = _subscriptions.Contains(receiver);
                if (active)
                    receiver.Handler(message);
            }
        }

        public void Subscribe<TMessage>(object subscriber, Action<TMessage> handler)
        {
            if (handler == null)
                throw new ArgumentNullException(nameof(handler));
            Subscribe(subscriber, typeof(TMessage), message => handler((TMessage)message));
        }

        public void Subscribe(object subscriber, Type messageType, Action<object> handler)
        {
            var subscription = new Subscription
            {
                Subscriber = subscriber ?? throw new ArgumentNullException(nameof(subscriber)),
                MessageType = messageType ?? throw new ArgumentNullException(nameof(messageType)),
                Handler = handler ?? throw new ArgumentNullException(nameof(handler)),
            };
            lock (_subscriptions)
                _subscriptions.Add(subscription);
        }

        public void Unsubscribe(object subscriber)
        {
            lock (_subscriptions)
                _subscriptions.RemoveAll(s => ReferenceEquals(s.Subscriber, subscriber));
        }

        class Subscription
        {
            public object Subscriber;
            public Type MessageType;
            public Action<object> Handler;
        }
    }
}
