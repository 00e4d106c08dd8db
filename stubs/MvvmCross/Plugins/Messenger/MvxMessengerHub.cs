// Stands in for MvvmCross 7.1's Messenger plugin: MvxMessengerHub, the IMvxMessenger implementation.
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Base;

namespace MvvmCross.Plugin.Messenger
{
    /// <summary>
    /// Keeps the subscriptions by message type. A weak subscription holds its token weakly and ends
    /// once the token is collected; a strong one holds it until unsubscribed.
    /// </summary>
    public class MvxMessengerHub : IMvxMessenger
    {
        private readonly Dictionary<Type, List<Subscription>> _subscriptions = new Dictionary<Type, List<Subscription>>();
        private readonly object _lock = new object();

        public MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null)
            where TMessage : MvxMessage
        {
            // This stub drops the tag argument, while MvvmCross's hub keeps it with the
            // subscription for its tag-based subscription queries.
            return Add(typeof(TMessage), message => MvxMainThread.Run(() => deliveryAction((TMessage)message)), reference);
        }

        public void Unsubscribe<TMessage>(MvxSubscriptionToken mvxSubscriptionId) where TMessage : MvxMessage
        {
            Remove(mvxSubscriptionId);
        }

        public void Publish<TMessage>(TMessage message) where TMessage : MvxMessage
        {
            List<MvxSubscriptionToken> live;
            lock (_lock)
            {
                if (!_subscriptions.TryGetValue(message.GetType(), out var subscriptions))
                {
                    return;
                }
                subscriptions.RemoveAll(s => s.Token == null);
                live = subscriptions.Select(s => s.Token).Where(t => t != null).ToList();
            }

            foreach (var token in live)
            {
                token.Deliver(message);
            }
        }

        private MvxSubscriptionToken Add(Type messageType, Action<MvxMessage> deliver, MvxReference reference)
        {
            var token = new MvxSubscriptionToken(deliver, Remove);
            lock (_lock)
            {
                if (!_subscriptions.TryGetValue(messageType, out var subscriptions))
                {
                    subscriptions = new List<Subscription>();
                    _subscriptions[messageType] = subscriptions;
                }
                subscriptions.Add(new Subscription(token, reference));
            }
            return token;
        }

        private void Remove(MvxSubscriptionToken token)
        {
            lock (_lock)
            {
                foreach (var subscriptions in _subscriptions.Values)
                {
                    subscriptions.RemoveAll(s => s.Token == null || s.Token == token);
                }
            }
        }

        private sealed class Subscription
        {
            private readonly MvxSubscriptionToken _strongToken;
            private readonly WeakReference<MvxSubscriptionToken> _weakToken;

            public Subscription(MvxSubscriptionToken token, MvxReference reference)
            {
                if (reference == MvxReference.Strong)
                {
                    _strongToken = token;
                }
                else
                {
                    _weakToken = new WeakReference<MvxSubscriptionToken>(token);
                }
            }

            /// <summary>
            /// Null once a weakly held token has been collected.
            /// </summary>
            public MvxSubscriptionToken Token => _strongToken ?? (_weakToken.TryGetTarget(out var token) ? token : null);
        }
    }
}
