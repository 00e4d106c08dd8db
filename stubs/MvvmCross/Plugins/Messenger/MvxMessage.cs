// Stands in for MvvmCross 7.1's Messenger plugin: MvxMessage, MvxReference and MvxSubscriptionToken.
using System;

namespace MvvmCross.Plugin.Messenger
{
    /// <summary>
    /// Base of every message; subscribers receive the messages of exactly their type.
    /// </summary>
    public abstract class MvxMessage
    {
        protected MvxMessage(object sender)
        {
            Sender = sender;
        }

        public object Sender { get; private set; }
    }

    /// <summary>
    /// Weak: the subscription lasts while its token is referenced. Strong: until unsubscribed.
    /// </summary>
    public enum MvxReference
    {
        Weak,
        Strong
    }

    /// <summary>
    /// Keeps a subscription's delivery; disposing it unsubscribes.
    /// </summary>
    public sealed class MvxSubscriptionToken : IDisposable
    {
        private readonly Action<MvxSubscriptionToken> _unsubscribe;

        internal MvxSubscriptionToken(Action<MvxMessage> deliver, Action<MvxSubscriptionToken> unsubscribe)
        {
            Deliver = deliver;
            _unsubscribe = unsubscribe;
        }

        internal Action<MvxMessage> Deliver { get; }

        public void Dispose()
        {
            _unsubscribe(this);
        }
    }
}
