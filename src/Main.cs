/*
 * A CitizenFX client script for a game mode. It keeps the game state, player data, shop positions
 * and an inventory in static fields and drives them from a per-frame tick. The constructor spawns
 * the player near a fixed lobby point, turns off automatic respawn and registers the tick
 * handlers. OnTick toggles NUI focus and respawns a dead player in a way that depends on the
 * state. Server events push a role and team lists into the NUI, or add shop positions to the
 * lists.
 */
using CitizenFX.Core;
using static CitizenFX.Core.Native.API;
using System;
using System.Dynamic;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace warMod
{

    public class Main : BaseScript
    {
        /// <summary>
        /// OnTick only acts in the lobby and waiting states. The other three cases do nothing.
        /// </summary>
        public static GameMode state = GameMode.lobby;
        private static Vector3 lobbyPosition = new Vector3(1723.93f, 2535.45f, 45.56f);
        public enum GameMode
        {
            lobby, waiting, gamestart, ingame, gameover
        }

        public static PlayerData playerData = new PlayerData();
        public static Shops shops = new Shops()
        {
            Armories = new List<Vector3>(),
            Barracks = new List<Vector3>(),
            Garages = new List<Vector3>(),
            Hangars = new List<Vector3>()
        };
        public static Inventory inventory = new Inventory()
        {
            armours = new List<Armour>(),
            medkits = new List<MedKit>(),
            nightvisions = new List<NightVision>()
        };

        public Main()
        {
            // With no model argument, FirstSpawn uses the default prisoner model. Auto-spawn is
            // then switched off, so later respawns come only from the dead-ped checks in OnTick.
            Exports["spawnmanager"].spawnPlayer(FirstSpawn());
            Exports["spawnmanager"].setAutoSpawn(false);
            SetNuiFocus(true, true);

            Tick += OnTick;
            Tick += TrashCleaner.CleanDestroyedVehicles;
            Initialize();
        }

        public void Initialize()
        {
            // GetPlayerPed(-1) is the local player's ped. Each respawn creates a new ped, so the
            // tick calls this again after every respawn.
            SetCanAttackFriendly(GetPlayerPed(-1), true, true);
            NetworkSetFriendlyFireOption(true);
        }

        public async Task OnTick()
        {
            #region NUI
            if (IsControlJustPressed(1, 244)) // M button
            {
                if (!IsNuiFocused())
                {
                    // Gaining focus also sends "open" to the NUI. Pressing again only releases
                    // focus.
                    SetNuiFocus(true, true);
                    NUIController.SendNuiCommand("open");
                }
                else SetNuiFocus(false, false);
            }
            #endregion
            switch(state)
            {
                case GameMode.lobby:
                    // On death in the lobby, the inventory is emptied before the respawn. After a
                    // 2-second wait, friendly fire is re-applied to the new ped.
                    if (Game.PlayerPed.IsDead)
                    {
                        inventory = new Inventory()
                        {
                            armours = new List<Armour>(),
                            medkits = new List<MedKit>(),
                            nightvisions = new List<NightVision>()
                        };
                        Exports["spawnmanager"].spawnPlayer(FirstSpawn());
                        await Delay(2000);
                        Initialize();
                    }
                    // This runs on the same tick as the M handler. In the lobby, releasing focus
                    // with M is undone at once, so the NUI stays focused.
                    if (!IsNuiFocused()) SetNuiFocus(true, true);
                    break;
                case GameMode.waiting:
                    if (Game.PlayerPed.IsDead)
                    {
 
                        // In the waiting state the respawn uses the chosen model. After a 3-second
                        // wait, the inventory is reset and the weapons listed in playerData are
                        // given again.
                        Exports["spawnmanager"].spawnPlayer(FirstSpawn(playerData.Model));
                        await Delay(3000);
                        inventory = new Inventory()
                        {
                            armours = new List<Armour>(),
                            medkits = new List<MedKit>(),
                            nightvisions = new List<NightVision>()
                        };
                        Initialize();
                        Spawner.GetWeapons(playerData.WeaponTypes, playerData.Weapons);
                    }
                    break;
                case GameMode.gamestart:
                    break;
                case GameMode.ingame:
                    break;
                case GameMode.gameover:
                    break;
            }
            await Delay(0);
        }
        public static dynamic FirstSpawn(string model = "")
        {
            Random random = new Random();
            // Random.Next has an exclusive upper bound, so each offset is -5 to 4. For example, an
            // X offset of -5 gives 1718.93. Z stays fixed and heading is 0.
            int randomX = random.Next(-5, 5);
            int randomY = random.Next(-5, 5);
            dynamic spawn = new ExpandoObject();
            spawn.x = lobbyPosition.X + randomX;
            spawn.y = lobbyPosition.Y + randomY;
            spawn.z = lobbyPosition.Z;
            spawn.heading = 0;
            if (model != "") spawn.model = model;
            else spawn.model = "u_m_y_prisoner_01";
            return spawn;
        }

        [EventHandler("Client:SetRole")]
        public void SetRole(int role)
        {
            try
            {
                // The role is sent as text, for example "role:2". If sending throws, a debug line
                // is logged.
                NUIController.SendNuiCommand($"role:{role}");
            }
            catch { Debug.WriteLine("Can't send role to NUI"); }
        }

        [EventHandler("Client:GetPlayers")]
        public void GetPlayers(string team1, string team2)
        {
            // The two team strings are joined with semicolons, for example "players;a;b".
            string res = $"players;{team1};{team2}";
            NUIController.SendNuiCommand(res);
        }
        [EventHandler("Client:AddShop")]
        public void AddShop(int type, float X, float Y, float Z)
        {
            // Types 0 to 3 pick armory, barracks, garage or hangar. Any other value adds nothing.
            switch (type)
            {
                case 0:
                    shops.Armories.Add(new Vector3(X, Y, Z));
                    break;
                case 1:
                    shops.Barracks.Add(new Vector3(X, Y, Z));
                    break;
                case 2:
                    shops.Garages.Add(new Vector3(X, Y, Z));
                    break;
                case 3:
                    shops.Hangars.Add(new Vector3(X, Y, Z));
                    break;
            }
        }

        public static void cb(int h)
        {

        }
    }

    public class PlayerData
    {
       public int Team { get; set; }
       public int Role { get; set; }
        public string Model { get; set; }
        public int[] WeaponTypes { get; set; }
        public int[] Weapons { get; set; }
        public PlayerData()
        {
            // Both arrays hold three zero-filled slots. OnTick passes them to Spawner.GetWeapons
            // on a waiting-state respawn.
            WeaponTypes = new int[3];
            Weapons = new int[3];
        }
        public int Money { get; set; }
    }

    public class AISoldier
    {
        public int Identifier { get; set; }
        public bool GroupLeader { get; set; }
        public int Team { get; set; }
        public AISoldier(int identifier, bool groupLeader, int team)
        {
            Identifier = identifier;
            GroupLeader = groupLeader;
            Team = team;
        }
    }

    /// <summary>
    /// The lists are null on a plain new Shops(). Main's static initializer creates them before
    /// AddShop adds to them.
    /// </summary>
    public class Shops
    {
        public List<Vector3> Armories { get; set; }
        public List<Vector3> Barracks { get; set; }
        public List<Vector3> Garages { get; set; }
        public List<Vector3> Hangars { get; set; }

    }
}
