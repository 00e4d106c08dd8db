// Stands in for MvvmCross 7.1's Messenger plugin: IMvxMessenger.
using System;

namespace MvvmCross.Plugin.Messenger
{
    public interface IMvxMessenger
    {
        /// <summary>
        /// Delivers on the main thread (through the registered dispatcher).
        /// </summary>
        MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null)
            where TMessage : MvxMessage;

        void Unsubscribe<TMessage>(MvxSubscriptionToken mvxSubscriptionId) where TMessage : MvxMessage;

        /// <summary>
        /// Delivers the message to every live subscription to its type.
        /// </summary>
        void Publish<TMessage>(TMessage message) where TMessage : MvxMessage;
    }
}
