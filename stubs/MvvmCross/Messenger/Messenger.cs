// Stand-in for MvvmCross's messenger plug-in (Cirrious.MvvmCross.Plugins.Messenger): messages by
// type, subscriptions held until their token is disposed or unsubscribed, delivery on the
// publishing thread or, for SubscribeOnMainThread, on the main thread.
using System;
using System.Collections.Generic;
using System.Linq;
using Cirrious.CrossCore.Core;

namespace Cirrious.MvvmCross.Plugins.Messenger
{
    public abstract class MvxMessage
    {
        protected MvxMessage(object sender)
        {
            if (sender == null) throw new ArgumentNullException("sender");
            Sender = sender;
        }

        public object Sender { get; private set; }
    }

    public sealed class MvxSubscriptionToken : IDisposable
    {
        readonly Action disposeMe;

        public MvxSubscriptionToken(Guid id, Action disposeMe)
        {
            Id = id;
            this.disposeMe = disposeMe;
        }

        public Guid Id { get; private set; }

        public void Dispose() { disposeMe(); }
    }

    public interface IMvxMessenger
    {
        MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, string tag = null) where TMessage : MvxMessage;
        MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction, string tag = null) where TMessage : MvxMessage;
        void Publish<TMessage>(TMessage message) where TMessage : MvxMessage;
    }

    public class MvxMessengerHub : IMvxMessenger
    {
        /// <summary>
        /// Each subscription holds its delivery action strongly and lasts until its token is
        /// disposed, even if the token is dropped. MvvmCross holds subscriptions weakly by default,
        /// so there a subscription can end once nothing references the subscriber.
        /// </summary>
        class Subscription { public Guid Id; public string Tag; public Action<MvxMessage> Deliver; }

        readonly Dictionary<Type, List<Subscription>> subscriptions = new Dictionary<Type, List<Subscription>>();

        public MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, string tag = null) where TMessage : MvxMessage
        {
            return Add(typeof(TMessage), tag, m => deliveryAction((TMessage)m));
        }

        public MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction, string tag = null) where TMessage : MvxMessage
        {
            return Add(typeof(TMessage), tag, m => MvxMainThread.Run(() => deliveryAction((TMessage)m)));
        }

        MvxSubscriptionToken Add(Type type, string tag, Action<MvxMessage> deliver)
        {
            if (deliver == null) throw new ArgumentNullException("deliveryAction");
            var sub = new Subscription { Id = Guid.NewGuid(), Tag = tag, Deliver = deliver };
            lock (subscriptions)
            {
                if (!subscriptions.TryGetValue(type, out var list)) subscriptions[type] = list = new List<Subscription>();
                list.Add(sub);
            }
            return new MvxSubscriptionToken(sub.Id, () => Remove(type, sub.Id));
        }

        void Remove(Type type, Guid id)
        {
            lock (subscriptions)
                if (subscriptions.TryGetValue(type, out var list)) list.RemoveAll(s => s.Id == id);
        }

        public void Publish<TMessage>(TMessage message) where TMessage : MvxMessage
        {
            if (message == null) throw new ArgumentNullException("message");
            List<Subscription> targets;
            lock (subscriptions)
            {
                // Subscribers are looked up by the message's runtime type. MvvmCross uses
                // TMessage, the type known where Publish is called, and uses the runtime type only
                // when TMessage is MvxMessage itself.
                if (!subscriptions.TryGetValue(message.GetType(), out var list)) return;
                targets = list.ToList();
            }
            foreach (var s in targets) s.Deliver(message);
        }
    }
}
