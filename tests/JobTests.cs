using System;
using System.Linq;
using CitizenFX.Core;
using CitizenFX.Core.Native;
using FiveM;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// xUnit makes a new instance of this class for every test, so each test gets its own Host and
/// world.
/// </summary>
public class JobTests
{
    // Starts warMod as FiveM does: the scripts are created, then one frame runs.
    readonly Host host = new();
    /// <summary>
    /// Read through the static on every use, because each new Host replaces Sim.Instance.
    /// </summary>
    Sim World => Sim.Instance;

    public JobTests() => host.Frame();

    /// <summary>
    /// GetHashKey gives a signed int; the cast makes it comparable with the uint Model that
    /// entities keep.
    /// </summary>
    static uint Hash(string name) => (uint)API.GetHashKey(name);

    // The menu posts getItemInfo with this itemId; the reply is what the page is answered.
    object Nui(string itemId)
    {
        // The reply is null when getItemInfo was never registered. Server replies posted during
        // the callback are run in the same Run loop, so they have arrived by the time this
        // returns.
        var reply = host.Nui("getItemInfo", $"{{\"itemId\":\"{itemId}\"}}");
        // One frame after the callback gives the scripts' ticks a turn to act on what it changed
        // before the test checks.
        host.Frame();
        return reply;
    }

    /// <summary>
    /// Only a message whose JSON is exactly {"action":...} matches: Sent("close") looks for
    /// SendNuiMessage {"action":"close"} in the log.
    /// </summary>
    bool Sent(string action) => World.Log.Contains($"SendNuiMessage {{\"action\":\"{action}\"}}");

    /// <summary>
    /// Reads a public static field of warMod.Main by reflection from the freshly loaded resource.
    /// The result is dynamic so that tests can reach members such as shops.Barracks.
    /// </summary>
    dynamic Main(string field) => host.Resource.GetType("warMod.Main").GetField(field).GetValue(null);

    /// <summary>
    /// Throws unless exactly one entity of that kind exists, so it also asserts the count. The
    /// player is a Ped, so it counts among the peds.
    /// </summary>
    Entity Single(string kind) => World.Entities.Values.Single(e => e.Kind == kind);

    [Fact]
    public void ResourceStartSpawnsThePrisonerInTheLobbyWithTheMenu()
    {
        var player = World.Player;
        Assert.Equal(Hash("u_m_y_prisoner_01"), player.Model);
        // The spawn only has to land within 5 units of the lobby point on X and Y.
        Assert.True(Math.Abs(player.Position.X - 1723.93f) <= 5 && Math.Abs(player.Position.Y - 2535.45f) <= 5);
        Assert.True(World.NuiFocus);
        Assert.True(World.FriendlyFire);
        Assert.False(((SpawnManager)World.Exports["spawnmanager"]).AutoSpawn);
        Assert.Contains("getItemInfo", World.NuiCallbacks);
    }

    [Fact]
    public void MenuKeyInGameGivesThePageTheFocusAndOpensItThenTakesTheFocusBack()
    {
        // Closing first leaves the menu, so the key press below has to open it again.
        Nui("close");
        int before = World.Log.Count;
        // Key marks the control with the next frame's time. It reads as just pressed in that one
        // frame of the 15 it is held for, so the open message must appear once.
        host.Key(244, 300); // held for a few frames, as a player does
        Assert.True(World.NuiFocus);
        Assert.Single(World.Log.Skip(before), line => line == "SendNuiMessage {\"action\":\"open\"}");
        host.Key(244);
        Assert.False(World.NuiFocus);
    }

    [Fact]
    public void UnitRespawnsThePlayerInItsModelTurnsTheCameraAndAsksForThePlayers()
    {
        Nui("unit:2:8");
        // 1000 ms is 50 frames, time for the respawn and the camera change to finish.
        host.Wait(1000);
        Assert.Equal(Hash("s_m_y_marine_03"), World.Player.Model);
        Assert.Equal(2, World.CamViewMode);
        Assert.Equal(180f, World.CamHeading);
        Assert.Contains("TriggerServerEvent Server:GetPlayers", World.Log);
    }

    [Fact]
    public void ClassReplacesTheWeaponsWithItsThree()
    {
        Nui("gun:8:0");
        Nui("type:4");
        // Compared in order and in full, so the weapon from gun:8:0 must be gone.
        Assert.Equal(new uint[] { 324215364, 2982836145, 741814745 }, World.Player.Weapons);
    }

    [Fact]
    public void RoleTellsTheServerTheTeamAndRoleAndThePageGetsTheRoleAndPlayers()
    {
        Nui("unit:2:8");
        Nui("role:3");
        Assert.Contains("TriggerServerEvent Server:AddRole 2 3", World.Log);
        Assert.True(Sent("role:3"));
        Assert.True(Sent("players;;" + GameServer.PlayerName));
    }

    [Fact]
    public void PlayerListFromTheServerGoesToThePage()
    {
        host.Trigger("Client:GetPlayers", "a:b", "c");
        Assert.True(Sent("players;a:b;c"));
    }

    [Fact]
    public void GunGivesThatWeapon()
    {
        Nui("gun:4:1");
        Assert.Equal(new uint[] { 3220176749 }, World.Player.Weapons);
    }

    [Fact]
    public void BuildingIsPlacedAheadTurnedAndTheServerIsTold()
    {
        Nui("building:1");
        // 200 ms is 10 frames, for the model to load before the object is created.
        host.Wait(200);
        var building = Single("Object");
        Assert.Equal(1765283457u, building.Model);
        // The object stands 10 units along +Y from the player and is turned to heading 180.
        Assert.Equal(World.Player.Position + new Vector3(0f, 10f, 0f), building.Position);
        Assert.Equal(180f, building.Heading);
        Assert.Contains(World.Log, line => line.StartsWith("TriggerServerEvent Server:SetBuilding 0 "));
        Assert.Single(Main("shops").Barracks);
        Assert.DoesNotContain(World.Log, line => line.StartsWith("Error"));
    }

    [Fact]
    public void VehicleIsCreatedAheadAndAnUnknownCategorySpawnsNothing()
    {
        // Category 6 is expected to create nothing, even after waiting.
        Nui("vehicle:6:0");
        host.Wait(200);
        Assert.DoesNotContain(World.Entities.Values, e => e.Kind == "Vehicle");
        Nui("vehicle:1:0");
        host.Wait(200);
        var vehicle = Single("Vehicle");
        Assert.Equal(Hash("apc"), vehicle.Model);
        Assert.Equal(World.Player.Position + new Vector3(0f, 5f, 0f), vehicle.Position);
    }

    [Fact]
    public void BuyingItemsSendsTheInventory()
    {
        Nui("item:0");
        Nui("item:1");
        Nui("item:2");
        // One of each of the three items gives the counts 1:1:1.
        Assert.True(Sent("Inventory;1:1:1"));
    }

    [Fact]
    public void MedkitHealsUpToMaxHealthKeepsWhatIsLeftAndIsDroppedOnceUsedUp()
    {
        host.Hurt(50, World.PlayerPed);
        Nui("item:0");
        Nui("inventory:0");
        // 150 health plus the medkit is capped at the max of 200, yet the count below stays 1.
        Assert.Equal(200, World.Player.Health);
        Assert.Equal("Inventory;1:0:0", Nui("Inventory"));
        host.Hurt(100, World.PlayerPed);
        Nui("inventory:0");
        // The second use heals 100 to 150 and empties the count: the kit gave 50 then 50, 100 in
        // all.
        Assert.Equal(150, World.Player.Health);
        Assert.Equal("Inventory;0:0:0", Nui("Inventory"));
    }

    [Fact]
    public void ArmourFillsTheArmourAndIsUsedUpAndNightVisionToggles()
    {
        Nui("item:1");
        Nui("item:2");
        Nui("inventory:1");
        Nui("inventory:2");
        Assert.Equal(100, World.Player.Armour);
        // Night vision stays in the inventory (0:0:1 below) while the armour is used up, and a
        // second use switches it off.
        Assert.True(World.NightVision);
        Nui("inventory:2");
        Assert.False(World.NightVision);
        Assert.Equal("Inventory;0:0:1", Nui("Inventory"));
    }

    [Fact]
    public void UsingAnItemThatIsNotThereOrNotANumberDoesNothing()
    {
        host.Hurt(50, World.PlayerPed);
        // The medkit count is 0 here, so health must stay 150.
        Nui("inventory:0");
        Nui("item:0");
        // An index that is not a number is expected to leave health and count unchanged.
        Nui("inventory:medkit");
        Assert.Equal(150, World.Player.Health);
        Assert.Equal("Inventory;1:0:0", Nui("Inventory"));
    }

    [Fact]
    public void InventoryAnswersTheCounts()
    {
        Nui("item:1");
        Assert.Equal("Inventory;0:1:0", Nui("Inventory"));
    }

    [Fact]
    public void CloseStartsTheWaitingStateAndClosesThePage()
    {
        Assert.Equal("close", Nui("close"));
        // ToString lets the test compare the state field by name whatever its type.
        Assert.Equal("waiting", Main("state").ToString());
        Assert.False(World.NuiFocus);
        Assert.True(Sent("close"));
    }

    [Fact]
    public void DeathInTheLobbyRespawnsThePrisonerWithAnEmptyInventory()
    {
        var dead = World.PlayerPed;
        Nui("item:0");
        // 300 damage takes the 200 health below zero.
        host.Hurt(300, dead);
        host.Wait(2000);
        Assert.NotEqual(dead, World.PlayerPed);
        Assert.Equal(Hash("u_m_y_prisoner_01"), World.Player.Model);
        Assert.Equal(200, World.Player.Health);
        Assert.Equal("Inventory;0:0:0", Nui("Inventory"));
    }

    [Fact]
    public void DeathInGameRespawnsInTheChosenModelWithTheClassWeaponsAndAnEmptyInventory()
    {
        Nui("unit:1:3");
        Nui("type:1");
        Nui("close");
        Nui("item:0");
        host.Hurt(300, World.PlayerPed);
        // Waits 3100 ms before checking the respawn that follows a death in game.
        host.Wait(3100);
        Assert.Equal(Hash("s_m_y_blackops_03"), World.Player.Model);
        Assert.Equal(new uint[] { 3220176749, 1593441988, 2481070269 }, World.Player.Weapons);
        Assert.Equal("Inventory;0:0:0", Nui("Inventory"));
    }

    [Fact]
    public void WreckIsDeletedFiveSecondsLater()
    {
        Nui("vehicle:1:0");
        host.Wait(200);
        var wreck = Single("Vehicle").Handle;
        // Takes the engine health from 1000 down to 0.
        host.Hurt(1000, wreck);
        // 4500 ms after the damage the wreck is still there, and by 5100 ms it is gone, which pins
        // the deletion near 5 seconds.
        host.Wait(4500);
        Assert.NotNull(World.Get(wreck));
        host.Wait(600);
        Assert.Null(World.Get(wreck));
    }

    [Fact]
    public void DeadPedIsDeletedFiveSecondsLater()
    {
        var ped = host.AmbientPed();
        host.Hurt(300, ped);
        host.Wait(4500);
        Assert.NotNull(World.Get(ped));
        host.Wait(600);
        Assert.Null(World.Get(ped));
        // The cleanup that deleted the dead ped must not take the player's ped.
        Assert.NotNull(World.Player);
    }

    [Fact]
    public void ShopsFromTheServerAreKeptByType()
    {
        // The arguments are the shop type, then x, y and z. Type 0 is expected among the armories
        // and type 3 among the hangars, each as a Vector3.
        host.Trigger("Client:AddShop", 0, 1f, 2f, 3f);
        host.Trigger("Client:AddShop", 3, 4f, 5f, 6f);
        Assert.Equal(new Vector3(1f, 2f, 3f), Assert.Single(Main("shops").Armories));
        Assert.Equal(new Vector3(4f, 5f, 6f), Assert.Single(Main("shops").Hangars));
    }
}
