// Stand-in for GTA V under FiveM: a plain world of peds, vehicles and objects, the player, the NUI,
// the camera, the controls, and the game clock that the one script thread waits on. Not the game.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CitizenFX.Core
{
    internal class Entity
    {
        public int Handle;
        public string Kind;
        public uint Model;
        public Vector3 Position;
        public float Heading;
        /// <summary>
        /// Vehicles and objects also start with 200 health here, where a vehicle's entity health in
        /// the game usually starts at 1000.
        /// </summary>
        public int Health = 200, MaxHealth = 200, Armour;
        public float EngineHealth = 1000f, BodyHealth = 1000f;
        public readonly List<uint> Weapons = new();
        public readonly HashSet<string> Flags = new();
    }

    internal class Sim : SynchronizationContext
    {
        public static Sim Instance = new();

        public readonly Dictionary<int, Entity> Entities = new();
        public readonly Dictionary<uint, string> Names = new();
        public readonly HashSet<uint> Loaded = new();
        public readonly HashSet<string> NuiCallbacks = new();
        // Each control held down, with the game time of the frame it went down in.
        public readonly Dictionary<int, long> Pressed = new();
        public readonly Dictionary<string, object> Exports = new();
        public readonly List<string> Log = new();
        public Action<string, object[]> ToServer = (eventName, args) => { };
        public int PlayerPed, CamViewMode = 1;
        public float CamHeading;
        public bool NuiFocus, NightVision, FriendlyFire;
        public long Now;
        int nextHandle = 1;
        readonly List<(long due, TaskCompletionSource<bool> done)> timers = new();
        readonly Queue<(SendOrPostCallback callback, object state)> queue = new();
        readonly Dictionary<int, Queue<int>> finds = new();

        public void Print(string line)
        {
            Log.Add(line);
            Console.WriteLine(line);
        }

        public Entity Get(int handle) => Entities.TryGetValue(handle, out var entity) ? entity : null;

        public Entity Player => Get(PlayerPed);

        public string Name(uint model) => Names.TryGetValue(model, out var name) ? name : model.ToString();

        public Entity Create(string kind, uint model, Vector3 position, float heading)
        {
            var entity = new Entity { Handle = nextHandle++, Kind = kind, Model = model, Position = position, Heading = heading };
            Entities[entity.Handle] = entity;
            return entity;
        }

        public int FindFirst(string kind, ref int entity)
        {
            var found = new Queue<int>(Entities.Values.Where(e => e.Kind == kind).Select(e => e.Handle));
            finds[nextHandle] = found;
            if (found.Count > 0) entity = found.Dequeue();
            return nextHandle++;
        }

        public bool FindNext(int find, ref int entity)
        {
            if (!finds.TryGetValue(find, out var found) || found.Count == 0) return false;
            entity = found.Dequeue();
            return true;
        }

        public void EndFind(int find) => finds.Remove(find);

        // Sets a piece of state, and prints the line only when the state changes.
        public void Set<T>(ref T field, T value, string line)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return;
            field = value;
            Print(line);
        }

        public Task Delay(int ms)
        {
            var done = new TaskCompletionSource<bool>();
            timers.Add((Now + ms, done));
            return done.Task;
        }

        public override void Post(SendOrPostCallback callback, object state) => queue.Enqueue((callback, state));

        // Runs the action on the script thread, then every continuation it leads to, as FiveM does.
        public void Run(Action action)
        {
            var outer = SynchronizationContext.Current;
            SetSynchronizationContext(this);
            try
            {
                Catch(action);
                while (queue.Count > 0)
                {
                    var (callback, state) = queue.Dequeue();
                    Catch(() => callback(state));
                }
            }
            finally { SetSynchronizationContext(outer); }
        }

        public void Catch(Action action)
        {
            try { action(); }
            catch (Exception e) { Print($"Error: {e.GetBaseException().Message}"); }
        }

        public void Advance(int ms) => Run(() =>
        {
            Now += ms;
            foreach (var timer in timers.Where(t => t.due <= Now).OrderBy(t => t.due).ToList())
            {
                timers.Remove(timer);
                timer.done.SetResult(true);
            }
        });
    }
}
