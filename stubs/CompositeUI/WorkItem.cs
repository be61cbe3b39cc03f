// Stand-in for the Composite UI Application Block (CAB) work item: a container of services, child work
// items and objects whose command handlers, event publications/subscriptions and service dependencies
// it wires by their attributes. Only the members this project calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Practices.CompositeUI.Commands;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.ObjectBuilder;

namespace Microsoft.Practices.CompositeUI
{
    /// <summary>
    /// Only properties marked [ServiceDependency] are filled, and only with a service of the
    /// declared property type. A [CreateNew] property, which the CAB builder fills with a new
    /// object, stays unset in this stub.
    /// </summary>
    public class WorkItem : IDisposable
    {
        private readonly List<object> fBuiltUp = new List<object>();

        public WorkItem()
        {
            Services = new ServiceCollection(this);
            Items = new ManagedObjectCollection(this);
            WorkItems = new WorkItemCollection(this);
            State = new Dictionary<string, object>();
        }

        public WorkItem Parent { get; private set; }

        public WorkItem RootWorkItem
        {
            get { return Parent == null ? this : Parent.RootWorkItem; }
        }

        public ServiceCollection Services { get; private set; }

        public ManagedObjectCollection Items { get; private set; }

        public WorkItemCollection WorkItems { get; private set; }

        public IDictionary<string, object> State { get; private set; }

        /// <summary>Commands are held by the root work item and shared by all its children.</summary>
        public CommandCollection Commands
        {
            get { return Parent == null ? (fCommands ?? (fCommands = new CommandCollection())) : RootWorkItem.Commands; }
        }
        private CommandCollection fCommands;

        /// <summary>Event topics are held by the root work item and shared by all its children.</summary>
        public EventTopicCollection EventTopics
        {
            get { return Parent == null ? (fEventTopics ?? (fEventTopics = new EventTopicCollection())) : RootWorkItem.EventTopics; }
        }
        private EventTopicCollection fEventTopics;

        public WorkItemStatus Status { get; private set; }

        public event EventHandler Terminating;

        public virtual void Run()
        {
        }

        /// <summary>
        /// Removes this work item from its parent, its children and the handlers of its objects.
        /// </summary>
        public void Terminate()
        {
            if (Status == WorkItemStatus.Terminated)
            {
                return;
            }
            if (Terminating != null)
            {
                Terminating(this, EventArgs.Empty);
            }
            foreach (WorkItem child in WorkItems.ToList())
            {
                child.Terminate();
            }
            foreach (object item in fBuiltUp.ToList())
            {
                TearDown(item);
            }
            if (Parent != null)
            {
                Parent.WorkItems.Remove(this);
                Parent = null;
            }
            Status = WorkItemStatus.Terminated;
        }

        public void Dispose()
        {
            Terminate();
        }

        internal void SetParent(WorkItem parent)
        {
            Parent = parent;
            BuildUp(this);
        }

        /// <summary>
        /// Creates an object through its [InjectionConstructor] (or only public) constructor, filling
        /// its parameters from this work item's services.
        /// </summary>
        public object CreateObject(Type type)
        {
            ConstructorInfo[] ctors = type.GetConstructors();
            ConstructorInfo ctor = ctors.FirstOrDefault(c => c.IsDefined(typeof(InjectionConstructorAttribute), false))
                ?? ctors.OrderBy(c => c.GetParameters().Length).First();
            object[] args = ctor.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray();
            return ctor.Invoke(args);
        }

        private object Resolve(Type type)
        {
            if (type.IsInstanceOfType(this))
            {
                return this;
            }
            return Services.Get(type, true);
        }

        /// <summary>Wires the attributes of an object to this work item.</summary>
        internal void BuildUp(object item)
        {
            if (fBuiltUp.Contains(item))
            {
                return;
            }
            fBuiltUp.Add(item);
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            Type type = item.GetType();
            foreach (PropertyInfo property in type.GetProperties(flags))
            {
                if (property.IsDefined(typeof(ServiceDependencyAttribute), true) && property.CanWrite)
                {
                    property.SetValue(item, Resolve(property.PropertyType), null);
                }
            }
            foreach (MethodInfo method in type.GetMethods(flags))
            {
                foreach (CommandHandlerAttribute attribute in method.GetCustomAttributes(typeof(CommandHandlerAttribute), true))
                {
                    Commands[attribute.CommandName].AddHandler(item, (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), item, method));
                }
                foreach (EventSubscriptionAttribute attribute in method.GetCustomAttributes(typeof(EventSubscriptionAttribute), true))
                {
                    EventTopics[attribute.Topic].AddSubscription(item, method);
                }
            }
            foreach (EventInfo eventInfo in type.GetEvents(flags))
            {
                foreach (EventPublicationAttribute attribute in eventInfo.GetCustomAttributes(typeof(EventPublicationAttribute), true))
                {
                    EventTopics[attribute.Topic].AddPublication(item, eventInfo);
                }
            }
        }

        /// <summary>Removes the command handlers and subscriptions of an object.</summary>
        internal void TearDown(object item)
        {
            fBuiltUp.Remove(item);
            Commands.RemoveHandlers(item);
            EventTopics.RemoveSubscriptions(item);
        }
    }

    public enum WorkItemStatus
    {
        Active,
        Inactive,
        Terminated
    }

    public class ServiceCollection
    {
        private readonly WorkItem fOwner;
        private readonly Dictionary<Type, object> fServices = new Dictionary<Type, object>();

        internal ServiceCollection(WorkItem owner)
        {
            fOwner = owner;
        }

        public void Add<TService>(TService serviceInstance)
        {
            Add(typeof(TService), serviceInstance);
        }

        public void Add(Type serviceType, object serviceInstance)
        {
            fServices[serviceType] = serviceInstance;
            fOwner.BuildUp(serviceInstance);
        }

        public TService AddNew<TService>()
        {
            TService service = (TService)fOwner.CreateObject(typeof(TService));
            Add(service);
            return service;
        }

        public void Remove<TService>()
        {
            fServices.Remove(typeof(TService));
        }

        public TService Get<TService>()
        {
            return (TService)Get(typeof(TService), false);
        }

        public TService Get<TService>(bool ensureExists)
        {
            return (TService)Get(typeof(TService), ensureExists);
        }

        /// <summary>
        /// Looks in this work item, then in its parents; with ensureExists a missing service throws.
        /// </summary>
        public object Get(Type serviceType, bool ensureExists)
        {
            for (WorkItem workItem = fOwner; workItem != null; workItem = workItem.Parent)
            {
                object service;
                if (workItem.Services.fServices.TryGetValue(serviceType, out service))
                {
                    return service;
                }
            }
            if (ensureExists)
            {
                throw new ServiceMissingException(serviceType);
            }
            return null;
        }
    }

    public class ServiceMissingException : Exception
    {
        public ServiceMissingException(Type serviceType)
            : base("Service " + serviceType.FullName + " is not available in the current context.")
        {
        }
    }

    public class ManagedObjectCollection : IEnumerable<object>
    {
        private readonly WorkItem fOwner;
        private readonly List<object> fItems = new List<object>();

        internal ManagedObjectCollection(WorkItem owner)
        {
            fOwner = owner;
        }

        public int Count
        {
            get { return fItems.Count; }
        }

        public TItem Add<TItem>(TItem item)
        {
            fItems.Add(item);
            fOwner.BuildUp(item);
            return item;
        }

        public TItem AddNew<TItem>()
        {
            return Add((TItem)fOwner.CreateObject(typeof(TItem)));
        }

        public void Remove(object item)
        {
            fItems.Remove(item);
            fOwner.TearDown(item);
        }

        public IEnumerator<object> GetEnumerator()
        {
            return fItems.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class WorkItemCollection : IEnumerable<WorkItem>
    {
        private readonly WorkItem fOwner;
        private readonly List<WorkItem> fItems = new List<WorkItem>();

        internal WorkItemCollection(WorkItem owner)
        {
            fOwner = owner;
        }

        public int Count
        {
            get { return fItems.Count; }
        }

        public TWorkItem Add<TWorkItem>(TWorkItem workItem) where TWorkItem : WorkItem
        {
            fItems.Add(workItem);
            workItem.SetParent(fOwner);
            return workItem;
        }

        public TWorkItem AddNew<TWorkItem>() where TWorkItem : WorkItem
        {
            return Add((TWorkItem)fOwner.CreateObject(typeof(TWorkItem)));
        }

        internal void Remove(WorkItem workItem)
        {
            fItems.Remove(workItem);
        }

        public IEnumerator<WorkItem> GetEnumerator()
        {
            return fItems.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
