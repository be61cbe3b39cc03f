// Stand-in for the Composite UI Application Block (CAB) commands: a named command calls the
// [CommandHandler] methods registered for its name. Only the members this project calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Practices.CompositeUI.Commands
{
    public class Command
    {
        private readonly List<KeyValuePair<object, EventHandler>> fHandlers = new List<KeyValuePair<object, EventHandler>>();

        public Command(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public event EventHandler ExecuteAction
        {
            add { fHandlers.Add(new KeyValuePair<object, EventHandler>(value.Target, value)); }
            remove { fHandlers.RemoveAll(h => h.Value == value); }
        }

        internal void AddHandler(object owner, EventHandler handler)
        {
            fHandlers.Add(new KeyValuePair<object, EventHandler>(owner, handler));
        }

        internal void RemoveHandlers(object owner)
        {
            fHandlers.RemoveAll(h => ReferenceEquals(h.Key, owner));
        }

        /// <summary>Calls every handler, in the order they were registered.</summary>
        public void Execute()
        {
            foreach (KeyValuePair<object, EventHandler> handler in fHandlers.ToList())
            {
                handler.Value(this, EventArgs.Empty);
            }
        }
    }

    public class CommandCollection
    {
        private readonly Dictionary<string, Command> fCommands = new Dictionary<string, Command>();

        /// <summary>Returns the named command, creating it on first use.</summary>
        public Command this[string name]
        {
            get
            {
                Command command;
                if (!fCommands.TryGetValue(name, out command))
                {
                    command = new Command(name);
                    fCommands.Add(name, command);
                }
                return command;
            }
        }

        internal void RemoveHandlers(object owner)
        {
            foreach (Command command in fCommands.Values)
            {
                command.RemoveHandlers(owner);
            }
        }
    }
}
