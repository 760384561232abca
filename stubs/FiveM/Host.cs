// Stand-in for FiveM's client runtime: loads a client_script assembly and creates its scripts,
// runs their ticks once a frame, and carries events and NUI callbacks to them. Not FiveM.
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Text.Json;
using System.Threading.Tasks;
using CitizenFX.Core;
using CitizenFX.Core.Native;

namespace FiveM
{
    public class Host
    {
        public const int FrameMs = 20;
        public readonly Assembly Resource;
        readonly Sim world = Sim.Instance = new Sim();
        readonly List<BaseScript> scripts = new();
        readonly Dictionary<Func<Task>, Task> running = new();

        public Host(string clientScript = "warMod.net.dll")
        {
            world.PlayerPed = world.Create("Ped", (uint)API.GetHashKey("mp_m_freemode_01"), new Vector3(0f, 0f, 70f), 0f).Handle;
            world.Exports["spawnmanager"] = new SpawnManager();
            world.ToServer = new GameServer(this).Receive;
            // Each start gets the resource afresh, statics and all, as a restart in FiveM does.
            Resource = new AssemblyLoadContext(clientScript).LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, clientScript));
            foreach (var type in Resource.GetTypes().Where(t => t.IsSubclassOf(typeof(BaseScript)) && !t.IsAbstract))
                world.Run(() => scripts.Add((BaseScript)Activator.CreateInstance(type)));
        }

        public void Frame()
        {
            world.Advance(FrameMs);
            world.Run(() =>
            {
                foreach (var tick in scripts.SelectMany(script => script.Ticks).ToList())
                {
                    if (running.TryGetValue(tick, out var last) && !last.IsCompleted) continue;
                    if (last?.IsFaulted == true) world.Print($"Error: {last.Exception.GetBaseException().Message}");
                    running[tick] = tick();
                }
            });
        }

        public void Wait(int ms)
        {
            for (long end = world.Now + ms; world.Now < end;) Frame();
        }

        // The player holds a control down for ms of game time, one frame at the least.
        public void Key(int control, int ms = FrameMs)
        {
            world.Pressed[control] = world.Now + FrameMs;
            Wait(ms);
            world.Pressed.Remove(control);
        }

        // What the page does: posts to https://<resource>/<callbackType>; FiveM hands it on as an event.
        public object Nui(string callbackType, string json)
        {
            if (!world.NuiCallbacks.Contains(callbackType)) return null;
            IDictionary<string, object> body = new ExpandoObject();
            foreach (var property in JsonDocument.Parse(json).RootElement.EnumerateObject())
                body[property.Name] = property.Value.ValueKind == JsonValueKind.String ? property.Value.GetString() : property.Value.GetRawText();
            // Only a reply given before Trigger returns is seen here; FiveM answers the page
            // whenever the callback runs, even after an await.
            object reply = null;
            Trigger("__cfx_nui:" + callbackType, body, new CallbackDelegate(args => reply = args.FirstOrDefault()));
            return reply;
        }

        public void Trigger(string eventName, params object[] args) => world.Run(() => Deliver(eventName, args));

        // An event from the server arrives after the script that caused it has run.
        public void ToClient(string eventName, params object[] args) => world.Post(_ =>
        {
            world.Print($"TriggerClientEvent {eventName} {string.Join(" ", args)}");
            Deliver(eventName, args);
        }, null);

        void Deliver(string eventName, object[] args)
        {
            foreach (var script in scripts)
            {
                if (!script.EventHandlers.Entries.TryGetValue(eventName, out var entry)) continue;
                foreach (var handler in entry.Handlers)
                {
                    var parameters = handler.Method.GetParameters();
                    world.Catch(() => handler.DynamicInvoke(args.Select((arg, i) =>
                        parameters[i].ParameterType.IsInstanceOfType(arg) ? arg : Convert.ChangeType(arg, parameters[i].ParameterType)).ToArray()));
                }
            }
        }

        // The player, or another entity, takes damage: a ped loses health, a vehicle engine health.
        public void Hurt(int amount, int handle)
        {
            var entity = world.Get(handle) ?? throw new ArgumentException($"no entity {handle}");
            if (entity.Kind == "Vehicle") world.Set(ref entity.EngineHealth, entity.EngineHealth - amount, $"Vehicle {handle} engine health {entity.EngineHealth - amount}");
            else world.Set(ref entity.Health, entity.Health - amount, $"{entity.Kind} {handle} health {entity.Health - amount}");
        }

        // An ambient ped walks up to the player.
        public int AmbientPed()
        {
            var player = world.Player;
            var ped = world.Create("Ped", (uint)API.GetHashKey("a_m_y_hipster_01"), player.Position + Vector3.Facing(player.Heading) * 3f, player.Heading + 180f);
            world.Print($"ambient ped {ped.Handle} at {ped.Position}");
            return ped.Handle;
        }
    }
}
