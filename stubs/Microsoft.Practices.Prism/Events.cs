// Stand-in for Prism 4's event aggregator (Microsoft.Practices.Prism, not served by any registry):
// real publish/subscribe with the members the program calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Microsoft.Practices.Prism.Events
{
    public enum ThreadOption
    {
        PublisherThread,
        UIThread,
        BackgroundThread
    }

    public class SubscriptionToken
    {
    }

    public abstract class EventBase
    {
    }

    public class CompositePresentationEvent<TPayload> : EventBase
    {
        private class Subscription
        {
            public SubscriptionToken Token;
            public Action<TPayload> Action;
            public ThreadOption Option;
            public Predicate<TPayload> Filter;
            public SynchronizationContext Context;
        }

        private readonly List<Subscription> subscriptions = new List<Subscription>();

        public SubscriptionToken Subscribe(Action<TPayload> action)
        {
            return Subscribe(action, ThreadOption.PublisherThread, false, null);
        }

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption)
        {
            return Subscribe(action, threadOption, false, null);
        }

        public SubscriptionToken Subscribe(Action<TPayload> action, bool keepSubscriberReferenceAlive)
        {
            return Subscribe(action, ThreadOption.PublisherThread, keepSubscriberReferenceAlive, null);
        }

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive)
        {
            return Subscribe(action, threadOption, keepSubscriberReferenceAlive, null);
        }

        /// <summary>
        /// Subscribers are always kept alive here; keepSubscriberReferenceAlive only matters for weak references.
        /// </summary>
        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, Predicate<TPayload> filter)
        {
            var subscription = new Subscription
            {
                Token = new SubscriptionToken(),
                Action = action,
                Option = threadOption,
                Filter = filter,
                Context = SynchronizationContext.Current
            };
            lock (subscriptions)
                subscriptions.Add(subscription);
            return subscription.Token;
        }

        public void Unsubscribe(SubscriptionToken token)
        {
            lock (subscriptions)
                subscriptions.RemoveAll(s => s.Token == token);
        }

        /// <summary>
        /// Every subscription with this delegate is removed here; Prism removes only the first
        /// match.
        /// </summary>
        public void Unsubscribe(Action<TPayload> action)
        {
            lock (subscriptions)
                subscriptions.RemoveAll(s => s.Action == action);
        }

        public bool Contains(Action<TPayload> action)
        {
            lock (subscriptions)
                return subscriptions.Any(s => s.Action == action);
        }

        public void Publish(TPayload payload)
        {
            Subscription[] current;
            lock (subscriptions)
                current = subscriptions.ToArray();

            foreach (var s in current)
            {
                if (s.Filter != null && !s.Filter(payload))
                    continue;
                var action = s.Action;
                switch (s.Option)
                {
                    case ThreadOption.BackgroundThread:
                        ThreadPool.QueueUserWorkItem(_ => action(payload));
                        break;
                    // Prism posts UIThread actions asynchronously through the dispatcher. Here the
                    // action runs at once, on the publisher thread, when the subscriber had no
                    // synchronization context or the publish happens on the subscriber's context.
                    case ThreadOption.UIThread:
                        if (s.Context != null && s.Context != SynchronizationContext.Current)
                            s.Context.Post(_ => action(payload), null);
                        else
                            action(payload);
                        break;
                    default:
                        action(payload);
                        break;
                }
            }
        }
    }

    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> events = new Dictionary<Type, EventBase>();

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (events)
            {
                EventBase e;
                if (!events.TryGetValue(typeof(TEventType), out e))
                {
                    e = new TEventType();
                    events[typeof(TEventType)] = e;
                }
                return (TEventType)e;
            }
        }
    }
}

namespace Microsoft.Practices.Prism
{
    public static class CollectionExtensions
    {
        /// <summary>
        /// A null collection or items gives a NullReferenceException here, where Prism throws
        /// ArgumentNullException.
        /// </summary>
        public static System.Collections.Generic.ICollection<T> AddRange<T>(this System.Collections.Generic.ICollection<T> collection, System.Collections.Generic.IEnumerable<T> items)
        {
            foreach (var item in items)
                collection.Add(item);
            return collection;
        }
    }
}
