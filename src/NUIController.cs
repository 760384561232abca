/*
 * Bridges the browser UI and the game. One NUI callback receives a colon-separated command in its
 * itemId field, and ParseNuiMessage dispatches on the first token to spawn the player, give
 * loadouts or single guns, place buildings and vehicles, and add or use inventory items. Handlers
 * read and write shared static state on Main (playerData, inventory, state) and call Spawner and
 * server events. ItemInfo drops UI focus before dispatch, and most branches hand focus back
 * afterwards. Only the inventory query and close commands return a non-empty string, while
 * SendInventory and SendNuiCommand push JSON action messages to the UI.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using CitizenFX.Core;
using CitizenFX.Core.Native;
using static CitizenFX.Core.Native.API;

namespace warMod
{
    class NUIController : BaseScript
    {
        public NUIController()
        {
            // Every command below arrives through this one callback name.
            RegisterNUICallback("getItemInfo", ItemInfo);
        }
        public CallbackDelegate ItemInfo(IDictionary<string,object> data, CallbackDelegate result)
        {
            // Focus is dropped first; the branches in ParseNuiMessage that continue the UI turn it
            // back on, while close leaves it off.
            API.SetNuiFocus(false, false);
            data.TryGetValue("itemId", out object message);
            // The parsed reply, empty for most commands, goes back to the UI through the callback.
            result(ParseNuiMessage(message));
            return result;
        }
        /// <summary>
        /// Registers the callback type, then attaches a handler to the event named "__cfx_nui:"
        /// plus the callback name, forwarding the request body and reply callback.
        /// </summary>
        public void RegisterNUICallback(string cbName, Func<IDictionary<string,object>,CallbackDelegate,CallbackDelegate> callback)
        {
            API.RegisterNuiCallbackType(cbName);
            EventHandlers["__cfx_nui:" + cbName] += new Action<ExpandoObject, CallbackDelegate>((body, resultCallback) =>
            {
                callback(body, resultCallback);
            });
        }
        /// <summary>
        /// Commands are colon-separated; for example, "unit:2:7" means team 2 and model choice 7.
        /// The first token picks a branch by exact, case-sensitive match, so "inventory" and
        /// "Inventory" are different commands.
        /// </summary>
        public string ParseNuiMessage(dynamic message)
        {

            string[] data = message.Split(':');
            if (data[0] == "unit")
            {
                // Team is stored before spawning so later role and building commands use it.
                Main.playerData.Team = Convert.ToInt32(data[1]);
                // Choices 1–5 follow the order of Objects.pedHash_team1 and 6–10
                // Objects.pedHash_team2; any other number leaves the model unchanged and spawns
                // nothing.
                switch (Convert.ToInt32(data[2]))
                {
                    case 1:
                        Main.playerData.Model = "s_m_y_blackops_01";
                        Exports["spawnmanager"].spawnPlayer(Main.FirstSpawn("s_m_y_blackops_01"));
                        break;
                    case 2:
                        Main.playerData.Model = "s_m_y_blackops_02";
                        Exports["spawnmanager"].spawnPlayer(Main.FirstSpawn("s_m_y_blackops_02"));
                        break;
                    case 3:
                        Main.playerData.Model = "s_m_y_blackops_03";
                        Exports["spawnmanager"].spawnPlayer(Main.FirstSpawn("s_m_y_blackops_03"));
                        break;
                    case 4:
                        Main.playerData.Model = "s_m_m_armoured_01";
                        Exports["spawnmanager"].spawnPlayer(Main.FirstSpawn("s_m_m_armoured_01"));
                        break;
                    case 5:
                        Main.playerData.Model = "s_m_m_armoured_02";
                        Exports["spawnmanager"].spawnPlayer(Main.FirstSpawn("s_m_m_armoured_02"));
                        break;
                    case 6:
                        Main.playerData.Model = "s_m_y_marine_01";
                        Exports["spawnmanager"].spawnPlayer(Main.FirstSpawn("s_m_y_marine_01"));
                        break;
                    case 7:
                        Main.playerData.Model = "s_m_y_marine_02";
                        Exports["spawnmanager"].spawnPlayer(Main.FirstSpawn("s_m_y_marine_02"));
                        break;
                    case 8:
                        Main.playerData.Model = "s_m_y_marine_03";
                        Exports["spawnmanager"].spawnPlayer(Main.FirstSpawn("s_m_y_marine_03"));
                        break;
                    case 9:
                        Main.playerData.Model = "s_m_m_marine_01";
                        Exports["spawnmanager"].spawnPlayer(Main.FirstSpawn("s_m_m_marine_01"));
                        break;
                    case 10:
                        Main.playerData.Model = "s_m_m_marine_02";
                        Exports["spawnmanager"].spawnPlayer(Main.FirstSpawn("s_m_m_marine_02"));
                        break;
                }
                // View modes 0, 1, 3 and 4 are switched to mode 2; RotateCam then turns the camera
                // round a second later.
                if (API.GetFollowPedCamViewMode() == 0 || API.GetFollowPedCamViewMode() == 1 || API.GetFollowPedCamViewMode() == 3 || API.GetFollowPedCamViewMode() == 4)
                {
                    API.SetFollowPedCamViewMode(2);
                }
                
                RotateCam();
                // Asks the server for the player list once the spawn request is made.
                TriggerServerEvent("Server:GetPlayers");
                API.SetNuiFocus(true, true);
            }
            else if (data[0] == "type")
            {
                int type = Convert.ToInt32(data[1]);
                // Three slots, each a weapon type and an index; an unrecognised type leaves all
                // zeros, which are still stored and passed on.
                int[] weaponType = { 0, 0, 0 };
                int[] weapon = { 0, 0, 0 };
                // Existing weapons are cleared first so the chosen loadout replaces what the ped
                // carries instead of adding to it.
                API.RemoveAllPedWeapons(API.GetPlayerPed(-1), true);
                switch (type)
                {
                    case 1:
                        // Example: type 2 gives type/index pairs 3/3, 0/1 and 6/3 for the three
                        // slots.
                        weaponType[0] = 4;
                        weaponType[1] = 0;
                        weaponType[2] = 6;
                        weapon[0] = 1;
                        weapon[1] = 1;
                        weapon[2] = 1;
                        break;
                    case 2:
                        weaponType[0] = 3;
                        weaponType[1] = 0;
                        weaponType[2] = 6;
                        weapon[0] = 3;
                        weapon[1] = 1;
                        weapon[2] = 3;
                        break;
                    case 3:
                        weaponType[0] = 5;
                        weaponType[1] = 0;
                        weaponType[2] = 6;
                        weapon[0] = 4;
                        weapon[1] = 1;
                        weapon[2] = 4;
                        break;
                    case 4:
                        weaponType[0] = 2;
                        weaponType[1] = 7;
                        weaponType[2] = 6;
                        weapon[0] = 3;
                        weapon[1] = 2;
                        weapon[2] = 5;
                        break;
                }
                // The loadout is kept in playerData as well as given to the ped.
                Main.playerData.WeaponTypes[0] = weaponType[0];
                Main.playerData.WeaponTypes[1] = weaponType[1];
                Main.playerData.WeaponTypes[2] = weaponType[2];
                Main.playerData.Weapons[0] = weapon[0];
                Main.playerData.Weapons[1] = weapon[1];
                Main.playerData.Weapons[2] = weapon[2];
                Spawner.GetWeapons(weaponType, weapon);
                if (API.GetFollowPedCamViewMode() == 0 || API.GetFollowPedCamViewMode() == 1 || API.GetFollowPedCamViewMode() == 3 || API.GetFollowPedCamViewMode() == 4)
                {
                    API.SetFollowPedCamViewMode(2);
                }
                RotateCam();
                API.SetNuiFocus(true, true);
            }
            else if (data[0] == "role")
            {
                // Sends the current team with the chosen role, then requests the player list with
                // a true flag.
                TriggerServerEvent("Server:AddRole", Main.playerData.Team, Convert.ToInt32(data[1]));
                TriggerServerEvent("Server:GetPlayers", true);
                API.SetNuiFocus(true, true);
            }
            else if (data[0] == "gun")
            {

                // Unlike "type", no weapons are removed here first: data[1] is the type and
                // data[2] the index of a single weapon.
                int[] weaponTypes = { Convert.ToInt32(data[1]) };
                int[] guns= { Convert.ToInt32(data[2]) };
                Spawner.GetWeapons(weaponTypes, guns);
                API.SetNuiFocus(true, true);
            }
            else if (data[0] == "building")
            {
                int type = Convert.ToInt32(data[1]);
                int ped = API.GetPlayerPed(-1);
                // The target point is 10 units ahead of the ped along the gameplay camera's
                // forward vector, and the camera's relative heading is passed to SpawnBuilding.
                Vector3 pos = API.GetEntityCoords(ped, false) + GameplayCamera.ForwardVector * 10.0f;
                Spawner.SpawnBuilding(Main.playerData.Team, type, pos, GameplayCamera.RelativeHeading);
                API.SetNuiFocus(true, true);
            }
            else if (data[0] == "vehicle")
            {
                // data[1] selects a list in Objects and data[2] the index, e.g. "vehicle:3:4"
                // picks helicopters[4], "hunter".
                int vehicleIndex = Convert.ToInt32(data[2]);
                int ped = API.GetPlayerPed(-1);
                // Vehicles go 5 units ahead along the ped's own forward vector and take its
                // heading, whereas buildings follow the camera.
                Vector3 pos = API.GetEntityCoords(ped, false) + Game.PlayerPed.ForwardVector * 5;

                string model = "";
                switch (Convert.ToInt32(data[1]))
                {
                    case 1:
                        model = Objects.landVehicles[vehicleIndex];
                        break;
                    case 2:
                        model = Objects.planes[vehicleIndex];
                        break;
                    case 3:
                        model = Objects.helicopters[vehicleIndex];
                        break;
                    case 4:
                        model = Objects.boats[vehicleIndex];
                        break;
                    case 5:
                        model = Objects.specialVehicles[vehicleIndex];
                        break;
                }
                // The model name is turned into a hash, and Main.cb is handed to SpawnVehicle
                // along with position and heading.
                uint hash = (uint)API.GetHashKey(model);
                Spawner.SpawnVehicle(hash, pos, Game.PlayerPed.Heading, Main.cb);
                API.SetNuiFocus(true, true);
            }
            else if (data[0] == "units")
            {
                // Only restores focus.
                API.SetNuiFocus(true, true);
            }
            else if (data[0] == "item")
            {
                // 0 adds a medkit holding 100 healing, 1 an armour and 2 a night vision; other
                // values add nothing, but the counts are still sent.
                int item = Convert.ToInt32(data[1]);
                switch (item)
                {
                    case 0:
                        Main.inventory.medkits.Add(new MedKit(100));
                        break;
                    case 1:
                        Main.inventory.armours.Add(new Armour());
                        break;
                    case 2:
                        Main.inventory.nightvisions.Add(new NightVision());
                        break;
                }
                // Pushes the new counts so the UI stays in step with the lists.
                SendInventory();
                API.SetNuiFocus(true, true);
            }
            else if (data[0] == "inventory")
            {
                // A non-numeric type is ignored; focus is restored either way.
                if (Int32.TryParse(data[1], out int type))
                {
                    switch (type)
                    {
                        case 0:
                            if (Main.inventory.medkits.Count == 0) break;
                            // Items are always used from the front of each list.
                            var med = Main.inventory.medkits[0];
                            med.Consume();
                            // A medkit that could not give all its healing keeps the remainder and
                            // stays first, so the next use draws from it again.
                            if (med.HealingAmount <= 0)
                            {
                                Main.inventory.medkits.Remove(med);
                            }
                            break;
                        case 1:
                            if (Main.inventory.armours.Count == 0) break;
                            var arm = Main.inventory.armours[0];
                            arm.Consume();
                            // Armour is single-use and removed after every use.
                            Main.inventory.armours.Remove(arm);
                            break;
                        case 2:
                            if (Main.inventory.nightvisions.Count == 0) break;
                            // Night vision is toggled in place and never removed.
                            Main.inventory.nightvisions[0].Toggle();
                            break;
                    }
                }
                API.SetNuiFocus(true, true);
            }
            else if (data[0] == "Inventory")
            {
                // A reply such as "Inventory;2:1:0" means two medkits, one armour and no night
                // vision; it goes back through the callback rather than as a pushed message.
                var response = String.Format("Inventory;{0}:{1}:{2}", Main.inventory.medkits.Count, Main.inventory.armours.Count, Main.inventory.nightvisions.Count);
                API.SetNuiFocus(true, true);
                return response;
            }
            else if (data[0] == "close")
            {
                // This is the only branch that leaves focus off; it also returns the game to the
                // waiting state and tells the UI to close.
                Main.state = Main.GameMode.waiting;
                API.SetNuiFocus(false, false);
                SendNuiCommand("close");
                return "close";
            }
            // Empty reply for every command without its own return value.
            return "";
        }
        /// <summary>
        /// Pushes the same count string as the "Inventory" query as the action field, e.g.
        /// {"action":"Inventory;2:1:0"}, and logs it.
        /// </summary>
        public static void SendInventory()
        {
            var str = String.Format("Inventory;{0}:{1}:{2}", Main.inventory.medkits.Count, Main.inventory.armours.Count, Main.inventory.nightvisions.Count);
            var json = "{\"action\":\"" + str + "\"}";
            Debug.WriteLine(json);
            API.SendNuiMessage(json);
        }
        /// <summary>
        /// Wraps a bare command the same way, so "close" becomes {"action":"close"}.
        /// </summary>
        public static void SendNuiCommand(string command)
        {
            var json = "{\"action\":\"" + command + "\"}";
            Debug.WriteLine(json);
            API.SendNuiMessage(json);
        }
        /// <summary>
        /// Because this is async void, callers do not wait: the heading change lands one second
        /// after the call, once the spawn or loadout code has already returned.
        /// </summary>
        public async void RotateCam()
        {
            await Delay(1000);
            GameplayCamera.RelativeHeading = 180f;
        }
    }
}
