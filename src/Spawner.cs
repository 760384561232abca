/*
 * Static helpers that create peds, vehicles, objects and buildings in the game world, first
 * requesting each model and polling with short delays until it has loaded. Ped and vehicle spawns
 * pass the new entity handle to a callback, because these async void methods cannot return it.
 * GetWeapons gives the local player's ped weapons chosen by two parallel arrays. After placing a
 * building, SpawnBuilding reports the team, position and building index to the server through an
 * event.
 */
using System;
using CitizenFX.Core;
using CitizenFX.Core.Native;

namespace warMod
{
    class Spawner : BaseScript
    {
        /// <summary>
        /// With toVehicle true, position and heading are ignored and the ped is created in the
        /// given vehicle seat. Otherwise the wrapper creates it at position and its tasks are
        /// cleared. The callback receives the handle on either path.
        /// </summary>
        public static async void SpawnPed(PedHash hash, Vector3 position, float heading, bool toVehicle, Action<int> callback, int vehicle = 0, int seat = 0)
        {
            int ped = 0;

            if (toVehicle)
            {
                // Request the ped model and wait until it is loaded
                API.RequestModel((uint)hash);
                while (!API.HasModelLoaded((uint)hash))
                {
                    await Delay(1);
                }

                ped = API.CreatePedInsideVehicle(vehicle, 4, (uint)hash, seat, true, true);
            }
            else
            {
                Ped _ped = await World.CreatePed(hash, position, heading);
                API.ClearPedTasks(_ped.Handle);
                ped = _ped.Handle;
            }

            callback(ped);

            await Delay(0);
        }

        public static async void SpawnVehicle(uint hash, Vector3 position, float heading, Action<int> callback)
        {
            // An invalid model skips creation, so callback is never invoked.
            if (API.IsModelValid(hash))
            {
                // Request the vehicle model
                API.RequestModel(hash);
                await Delay(100);

                // Wait until the vehicle model is loaded
                while (!API.HasModelLoaded(hash))
                {
                    await Delay(1);
                }

                // Create the vehicle
                Vehicle vehicle = new Vehicle(API.CreateVehicle(hash, position.X, position.Y, position.Z, heading, true, false))
                {
                    NeedsToBeHotwired = false,
                    PreviouslyOwnedByPlayer = false,
                    IsPersistent = true,
                    IsStolen = false,
                    IsWanted = false,
                };

                // Prepare vehicle
                vehicle.PlaceOnGround();
                // The model is released once the vehicle exists. Marking it a mission entity keeps
                // the game from despawning it on its own.
                API.SetModelAsNoLongerNeeded(hash);
                API.SetEntityAsMissionEntity(vehicle.Handle, true, true);

                callback(vehicle.Handle);
            }

            await Delay(0);
        }

        public static async void SpawnObject(string model, Vector3 position)
        {
            // The hash from the model name is cast to uint for the model calls and kept as int for
            // CreateObject.
            int hash = API.GetHashKey(model);

            API.RequestModel((uint)hash);

            // Wait until the object model is loaded
            while (!API.HasModelLoaded((uint)hash))
            {
                await Delay(1);
            }

            API.CreateObject(hash, position.X, position.Y, position.Z, true, true, false);

            await Delay(0);
        }

        /// <summary>
        /// weaponTypes[i] picks the weapon table (0 pistols through 8 special), and weapons[i]
        /// indexes into that table. Each weapon comes with 500 ammo. Arrays of different lengths
        /// give nothing. For example, types {4, 0} with weapons {2, 1} give Rifle[2] and
        /// Pistols[1]. Type values outside 0..8 fall through the switch and are skipped.
        /// </summary>
        public static void GetWeapons(int[] weaponTypes, int[] weapons)
        {
            if(weaponTypes.Length != weapons.Length)
            {
                return;
            }

            for(int i = 0; i < weaponTypes.Length; i++)
            {
                switch(weaponTypes[i])
                {
                    case 0:
                        // The last argument differs by type: pistols, throwables, launchers and
                        // special pass false, and the rest pass true.
                        API.GiveWeaponToPed(API.GetPlayerPed(-1), Objects.Pistols[weapons[i]], 500, false, false);
                        break;
                    case 1:
                        API.GiveWeaponToPed(API.GetPlayerPed(-1), Objects.Shotgun[weapons[i]], 500, false, true);
                        break;
                    case 2:
                        API.GiveWeaponToPed(API.GetPlayerPed(-1), Objects.SMG[weapons[i]], 500, false, true);
                        break;
                    case 3:
                        API.GiveWeaponToPed(API.GetPlayerPed(-1), Objects.LMG[weapons[i]], 500, false, true);
                        break;
                    case 4:
                        API.GiveWeaponToPed(API.GetPlayerPed(-1), Objects.Rifle[weapons[i]], 500, false, true);
                        break;
                    case 5:
                        API.GiveWeaponToPed(API.GetPlayerPed(-1), Objects.Sniper[weapons[i]], 500, false, true);
                        break;
                    case 6:
                        API.GiveWeaponToPed(API.GetPlayerPed(-1), Objects.Throwable[weapons[i]], 500, false, false);
                        break;
                    case 7:
                        API.GiveWeaponToPed(API.GetPlayerPed(-1), Objects.Launchers[weapons[i]], 500, false, false);
                        break;
                    case 8:
                        API.GiveWeaponToPed(API.GetPlayerPed(-1), Objects.Special[weapons[i]], 500, false, false);
                        break;
                }
            }
        }

        public static async void SpawnBuilding(int team, int building, Vector3 position, float heading)
        {
            uint hash = Objects.Buildings[building];
            // The object faces opposite the given heading, wrapped back into range. For example,
            // heading 270 gives 450, which is reduced to 90.
            float objheading = heading + 180;

            if(objheading > 360)
            {
                objheading -= 360;
            }

            if (API.IsModelValid(hash))
            {
                // Request the building model
                API.RequestModel(hash);
                await Delay(100);

                // Wait until the building model is loaded
                while (!API.HasModelLoaded(hash))
                {
                    await Delay(1);
                }

                int obj = API.CreateObjectNoOffset(hash, position.X, position.Y, position.Z, true, true, false);
                API.SetEntityHeading(obj, objheading);
                API.PlaceObjectOnGroundProperly(obj);

                API.SetModelAsNoLongerNeeded(hash);

                // The server is told only after the object exists, so an invalid model sends
                // nothing.
                TriggerServerEvent("Server:SetBuilding", team, position.X, position.Y, position.Z, building);
            }

            await Delay(0);
        }

    }
}
