// Stand-in for FiveM's spawnmanager resource: the two exports that warMod calls.
using System;
using System.Collections.Generic;
using CitizenFX.Core;
using CitizenFX.Core.Native;

namespace FiveM
{
    public class SpawnManager
    {
        public bool AutoSpawn = true;

        // The player gets a new ped of the spawn's model at its place, with full health.
        public void spawnPlayer(IDictionary<string, object> spawn)
        {
            var world = Sim.Instance;
            float Number(string key) => Convert.ToSingle(spawn[key]);
            var model = (string)spawn["model"];
            world.Entities.Remove(world.PlayerPed);
            var ped = world.Create("Ped", (uint)API.GetHashKey(model), new Vector3(Number("x"), Number("y"), Number("z")), Number("heading"));
            world.PlayerPed = ped.Handle;
            world.Print($"spawnPlayer {model} at {ped.Position} heading {ped.Heading} -> ped {ped.Handle}");
        }

        public void setAutoSpawn(bool enabled) => Sim.Instance.Set(ref AutoSpawn, enabled, $"setAutoSpawn {enabled}");
    }
}
