// Stand-in for the script side of FiveM's CitizenFX.Core client library: only what warMod calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;

namespace CitizenFX.Core
{
    public delegate object CallbackDelegate(params object[] args);

    [AttributeUsage(AttributeTargets.Method)]
    public class EventHandlerAttribute : Attribute
    {
        public string Name { get; }
        public EventHandlerAttribute(string name) => Name = name;
    }

    public class EventHandlerEntry
    {
        internal readonly List<Delegate> Handlers = new();

        public static EventHandlerEntry operator +(EventHandlerEntry entry, Delegate handler)
        {
            entry.Handlers.Add(handler);
            return entry;
        }
    }

    public class EventHandlerDictionary
    {
        internal readonly Dictionary<string, EventHandlerEntry> Entries = new();

        public EventHandlerEntry this[string eventName]
        {
            get => Entries.TryGetValue(eventName, out var entry) ? entry : Entries[eventName] = new EventHandlerEntry();
            set => Entries[eventName] = value;
        }
    }

    public class ExportDictionary
    {
        public dynamic this[string resource] => Sim.Instance.Exports[resource];
    }

    public static class Debug
    {
        public static void WriteLine(string message) => Sim.Instance.Print(message);
    }

    public abstract class BaseScript
    {
        internal readonly List<Func<Task>> Ticks = new();

        /// <summary>
        /// Adding a handler only appends it to Ticks, whereas in FiveM the add also schedules it to
        /// run every frame.
        /// </summary>
        protected event Func<Task> Tick
        {
            add => Ticks.Add(value);
            remove => Ticks.Remove(value);
        }

        protected internal EventHandlerDictionary EventHandlers { get; } = new();

        protected ExportDictionary Exports { get; } = new();

        protected BaseScript()
        {
            // As FiveM does: each [EventHandler] method handles its event.
            foreach (var method in GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                var attribute = method.GetCustomAttribute<EventHandlerAttribute>();
                if (attribute == null) continue;
                var types = method.GetParameters().Select(p => p.ParameterType).Append(method.ReturnType).ToArray();
                EventHandlers[attribute.Name] += Delegate.CreateDelegate(Expression.GetDelegateType(types), this, method);
            }
        }

        public static Task Delay(int msecs) => Sim.Instance.Delay(msecs);

        /// <summary>
        /// Prints the event and hands the arguments to Sim.ToServer, where FiveM sends them over
        /// the network to the server.
        /// </summary>
        public static void TriggerServerEvent(string eventName, params object[] args)
        {
            Sim.Instance.Print($"TriggerServerEvent {eventName} {string.Join(" ", args)}".TrimEnd());
            Sim.Instance.ToServer(eventName, args);
        }
    }
}
