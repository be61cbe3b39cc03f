// Stand-in for the Composite UI Application Block (CAB) event broker: raising an [EventPublication]
// event fires its topic, which calls every [EventSubscription] method of that topic. Only the members
// this project calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Microsoft.Practices.CompositeUI.EventBroker
{
    public class EventTopic
    {
        private readonly List<KeyValuePair<object, MethodInfo>> fSubscriptions = new List<KeyValuePair<object, MethodInfo>>();

        public EventTopic(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public int SubscriptionCount
        {
            get { return fSubscriptions.Count; }
        }

        internal void AddSubscription(object subscriber, MethodInfo method)
        {
            fSubscriptions.Add(new KeyValuePair<object, MethodInfo>(subscriber, method));
        }

        internal void RemoveSubscriptions(object subscriber)
        {
            fSubscriptions.RemoveAll(s => ReferenceEquals(s.Key, subscriber));
        }

        /// <summary>Adds a handler to the publisher's event that fires this topic.</summary>
        internal void AddPublication(object publisher, EventInfo eventInfo)
        {
            Type handlerType = eventInfo.EventHandlerType;
            Type argsType = handlerType.GetMethod("Invoke").GetParameters()[1].ParameterType;
            MethodInfo fire = typeof(EventTopic).GetMethod("FireFromPublication", BindingFlags.Instance | BindingFlags.NonPublic).MakeGenericMethod(argsType);
            eventInfo.GetAddMethod(true).Invoke(publisher, new object[] { Delegate.CreateDelegate(handlerType, this, fire) });
        }

        private void FireFromPublication<TArgs>(object sender, TArgs e)
        {
            Fire(sender, e as EventArgs);
        }

        /// <summary>Calls every subscriber with the sender and arguments.</summary>
        public void Fire(object sender, EventArgs e)
        {
            foreach (KeyValuePair<object, MethodInfo> subscription in fSubscriptions.ToList())
            {
                try
                {
                    // Each subscriber is called directly on the firing thread, whatever
                    // ThreadOption it was given, unlike CAB, which runs Background subscribers on
                    // a worker thread and UserInterface ones on the UI thread.
                    subscription.Value.Invoke(subscription.Key, new object[] { sender, e });
                }
                catch (TargetInvocationException ex)
                {
                    // The first failure stops the loop, so later subscribers are not called,
                    // unlike CAB, which calls all of them and then throws one exception that holds
                    // every failure.
                    throw new EventTopicException(this, ex.InnerException);
                }
            }
        }
    }

    public class EventTopicException : Exception
    {
        public EventTopicException(EventTopic topic, Exception inner)
            : base(inner.Message, inner)
        {
            Topic = topic;
        }

        public EventTopic Topic { get; private set; }
    }

    public class EventTopicCollection
    {
        private readonly Dictionary<string, EventTopic> fTopics = new Dictionary<string, EventTopic>();

        /// <summary>Returns the named topic, creating it on first use.</summary>
        public EventTopic this[string name]
        {
            get
            {
                EventTopic topic;
                if (!fTopics.TryGetValue(name, out topic))
                {
                    topic = new EventTopic(name);
                    fTopics.Add(name, topic);
                }
                return topic;
            }
        }

        internal void RemoveSubscriptions(object subscriber)
        {
            foreach (EventTopic topic in fTopics.Values)
            {
                topic.RemoveSubscriptions(subscriber);
            }
        }
    }
}
