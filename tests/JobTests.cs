using System;
using System.Linq;
using CitizenFX.Core;
using CitizenFX.Core.Native;
using FiveM;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
    // Starts warMod as FiveM does: the scripts are created, then one frame runs.
    readonly Host host = new();
    Sim World => Sim.Instance;

    public JobTests() => host.Frame();

    static uint Hash(string name) => (uint)API.GetHashKey(name);

    [Fact]
    public void ResourceStartSpawnsThePrisonerInTheLobbyWithTheMenu()
    {
        var player = World.Player;
        Assert.Equal(Hash("u_m_y_prisoner_01"), player.Model);
        Assert.True(Math.Abs(player.Position.X - 1723.93f) <= 5 && Math.Abs(player.Position.Y - 2535.45f) <= 5);
        Assert.True(World.NuiFocus);
        Assert.True(World.FriendlyFire);
        Assert.False(((SpawnManager)World.Exports["spawnmanager"]).AutoSpawn);
        Assert.Contains("getItemInfo", World.NuiCallbacks);
    }
}
