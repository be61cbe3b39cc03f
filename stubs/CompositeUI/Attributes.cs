// Stand-in for the Composite UI Application Block (CAB) attributes: only the members this project calls.
using System;

namespace Microsoft.Practices.ObjectBuilder
{
    /// <summary>Marks the constructor that WorkItem.Items.AddNew uses.</summary>
    [AttributeUsage(AttributeTargets.Constructor)]
    public sealed class InjectionConstructorAttribute : Attribute
    {
    }
}

namespace Microsoft.Practices.CompositeUI
{
    /// <summary>A parameter or property filled from the work item's services (the work item itself for WorkItem).</summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property)]
    public sealed class ServiceDependencyAttribute : Attribute
    {
    }
}

namespace Microsoft.Practices.CompositeUI.Commands
{
    /// <summary>The method is called when the named command of the root work item is executed.</summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class CommandHandlerAttribute : Attribute
    {
        public CommandHandlerAttribute(string commandName)
        {
            CommandName = commandName;
        }

        public string CommandName { get; private set; }
    }
}

namespace Microsoft.Practices.CompositeUI.EventBroker
{
    public enum ThreadOption
    {
        Publisher,
        UserInterface,
        Background
    }

    /// <summary>Raising the event fires the topic.</summary>
    [AttributeUsage(AttributeTargets.Event, AllowMultiple = true)]
    public sealed class EventPublicationAttribute : Attribute
    {
        public EventPublicationAttribute(string topic)
        {
            Topic = topic;
        }

        public string Topic { get; private set; }
    }

    /// <summary>The method is called when the topic fires.</summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class EventSubscriptionAttribute : Attribute
    {
        public EventSubscriptionAttribute(string topic)
            : this(topic, ThreadOption.Publisher)
        {
        }

        public EventSubscriptionAttribute(string topic, ThreadOption thread)
        {
            Topic = topic;
            Thread = thread;
        }

        public string Topic { get; private set; }
        public ThreadOption Thread { get; private set; }
    }
}

namespace Microsoft.Practices.CompositeUI.SmartParts
{
    /// <summary>Marks a control shown in a workspace.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class SmartPartAttribute : Attribute
    {
    }
}

namespace Microsoft.Practices.CompositeUI.Utility
{
    public class DataEventArgs<TData> : EventArgs
    {
        public DataEventArgs(TData data)
        {
            Data = data;
        }

        public TData Data { get; private set; }
    }

    public class CancelDataEventArgs<TData> : System.ComponentModel.CancelEventArgs
    {
        public CancelDataEventArgs(TData data)
        {
            Data = data;
        }

        public TData Data { get; private set; }
    }
}
