// Stand-in for MvvmCross's weak subscriptions (Cirrious.CrossCore.WeakSubscription), declared in the
// global namespace so that every caller finds them. The subscription lasts until it is disposed, or
// until the handler's owner is a destroyed Unity object. A property subscription fires for its
// property (the last member of the expression) and for a change of all properties (empty name).
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq.Expressions;
using Cirrious.MvvmCross.ViewModels;

public static class MvxWeakSubscriptionExtensionMethods
{
    public static IDisposable WeakSubscribe<T>(this INotifyPropertyChanged source, Expression<Func<T>> property, EventHandler<PropertyChangedEventArgs> eventHandler)
    {
        return WeakSubscribe(source, MvxPropertyName.Of(property), eventHandler);
    }

    public static IDisposable WeakSubscribe(this INotifyPropertyChanged source, string propertyName, EventHandler<PropertyChangedEventArgs> eventHandler)
    {
        if (source == null) throw new ArgumentNullException("source");
        PropertyChangedEventHandler h = null;
        h = (s, e) =>
        {
            if (!string.IsNullOrEmpty(e.PropertyName) && e.PropertyName != propertyName) return;
            if (OwnerDestroyed(eventHandler)) { source.PropertyChanged -= h; return; }
            eventHandler(s, e);
        };
        source.PropertyChanged += h;
        return new Subscription(() => source.PropertyChanged -= h);
    }

    public static IDisposable WeakSubscribe(this INotifyCollectionChanged source, EventHandler<NotifyCollectionChangedEventArgs> eventHandler)
    {
        if (source == null) throw new ArgumentNullException("source");
        NotifyCollectionChangedEventHandler h = null;
        h = (s, e) =>
        {
            if (OwnerDestroyed(eventHandler)) { source.CollectionChanged -= h; return; }
            eventHandler(s, e);
        };
        source.CollectionChanged += h;
        return new Subscription(() => source.CollectionChanged -= h);
    }

    static bool OwnerDestroyed(Delegate handler)
    {
        return handler.Target is UnityEngine.Object o && !o;
    }

    sealed class Subscription : IDisposable
    {
        Action remove;
        public Subscription(Action remove) { this.remove = remove; }
        public void Dispose() { remove?.Invoke(); remove = null; }
    }
}
