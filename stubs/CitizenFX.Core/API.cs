// Stand-in for FiveM's natives (CitizenFX.Core.Native.API): only those that warMod calls, each
// working on the stand-in world. A call that changes the world, the NUI or the server prints a line.
using System.Text;

namespace CitizenFX.Core.Native
{
    /// <summary>
    /// Any nonzero hash counts as a valid model in this stub, whereas the game checks that the
    /// model exists.
    /// </summary>
    public static class API
    {
        static Sim W => Sim.Instance;

        internal static Entity Spawn(string kind, uint model, float x, float y, float z, float heading)
        {
            var entity = W.Create(kind, model, new Vector3(x, y, z), heading);
            W.Print($"Create{kind} {W.Name(model)} at {entity.Position} heading {heading} -> {entity.Handle}");
            return entity;
        }

        static void Delete(string kind, ref int handle)
        {
            if (W.Get(handle)?.Kind == kind && W.Entities.Remove(handle)) W.Print($"Delete{kind} {handle}");
            handle = 0;
        }

        // GTA's one-at-a-time hash of the lower-cased name.
        public static int GetHashKey(string name)
        {
            uint hash = 0;
            foreach (byte c in Encoding.UTF8.GetBytes(name.ToLowerInvariant()))
            {
                hash += c;
                hash += hash << 10;
                hash ^= hash >> 6;
            }
            hash += hash << 3;
            hash ^= hash >> 11;
            hash += hash << 15;
            W.Names[hash] = name;
            return unchecked((int)hash);
        }

        public static bool IsModelValid(uint model) => model != 0;

        public static void RequestModel(uint model)
        {
            if (W.Loaded.Add(model)) W.Print($"RequestModel {W.Name(model)}");
        }

        public static bool HasModelLoaded(uint model) => W.Loaded.Contains(model);

        public static void SetModelAsNoLongerNeeded(uint model)
        {
            if (W.Loaded.Remove(model)) W.Print($"SetModelAsNoLongerNeeded {W.Name(model)}");
        }

        public static int PlayerId() => 0;

        public static int GetPlayerPed(int player) => W.PlayerPed;

        public static int GetPlayerMaxArmour(int player) => 100;

        /// <summary>
        /// The seat is ignored: the ped is only placed at the vehicle's position and heading, where
        /// the game seats it in the vehicle.
        /// </summary>
        public static int CreatePedInsideVehicle(int vehicle, int pedType, uint modelHash, int seat, bool isNetwork, bool bScriptHostPed)
        {
            var car = W.Get(vehicle);
            if (!W.Loaded.Contains(modelHash)) return 0;
            return Spawn("Ped", modelHash, car.Position.X, car.Position.Y, car.Position.Z, car.Heading).Handle;
        }

        /// <summary>
        /// The vehicle is created whether or not its model has been loaded, unlike the game, which
        /// creates none for a model that is not loaded.
        /// </summary>
        public static int CreateVehicle(uint modelHash, float x, float y, float z, float heading, bool isNetwork, bool netMissionEntity) =>
            Spawn("Vehicle", modelHash, x, y, z, heading).Handle;

        public static int CreateObject(int modelHash, float x, float y, float z, bool isNetwork, bool netMissionEntity, bool dynamic) =>
            Spawn("Object", (uint)modelHash, x, y, z, 0f).Handle;

        public static int CreateObjectNoOffset(uint modelHash, float x, float y, float z, bool isNetwork, bool netMissionEntity, bool dynamic) =>
            Spawn("Object", modelHash, x, y, z, 0f).Handle;

        // The stand-in's world is flat and has no terrain: what is created already stands on it.
        public static bool PlaceObjectOnGroundProperly(int @object) => W.Get(@object) != null;

        public static void DeletePed(ref int ped) => Delete("Ped", ref ped);

        public static void DeleteVehicle(ref int vehicle) => Delete("Vehicle", ref vehicle);

        public static int FindFirstPed(ref int outEntity) => W.FindFirst("Ped", ref outEntity);

        public static bool FindNextPed(int findHandle, ref int outEntity) => W.FindNext(findHandle, ref outEntity);

        public static void EndFindPed(int findHandle) => W.EndFind(findHandle);

        public static int FindFirstVehicle(ref int outEntity) => W.FindFirst("Vehicle", ref outEntity);

        public static bool FindNextVehicle(int findHandle, ref int outEntity) => W.FindNext(findHandle, ref outEntity);

        public static void EndFindVehicle(int findHandle) => W.EndFind(findHandle);

        public static Vector3 GetEntityCoords(int entity, bool alive) => W.Get(entity)?.Position ?? default;

        public static int GetEntityHealth(int entity) => W.Get(entity)?.Health ?? 0;

        public static int GetPedMaxHealth(int ped) => W.Get(ped)?.MaxHealth ?? 0;

        public static bool IsPedDeadOrDying(int ped, bool p1) => W.Get(ped) is { Kind: "Ped", Health: <= 0 };

        public static float GetVehicleEngineHealth(int vehicle) => W.Get(vehicle)?.EngineHealth ?? 0f;

        public static float GetVehicleBodyHealth(int vehicle) => W.Get(vehicle)?.BodyHealth ?? 0f;

        public static void SetEntityHealth(int entity, int health) => W.Set(ref W.Get(entity).Health, health, $"SetEntityHealth {entity} {health}");

        public static void SetPedArmour(int ped, int amount) => W.Set(ref W.Get(ped).Armour, amount, $"SetPedArmour {ped} {amount}");

        public static void SetEntityHeading(int entity, float heading) => W.Set(ref W.Get(entity).Heading, heading, $"SetEntityHeading {entity} {heading}");

        /// <summary>
        /// Passing false changes nothing here, whereas the game then takes the mission status off
        /// the entity.
        /// </summary>
        public static void SetEntityAsMissionEntity(int entity, bool value, bool p2)
        {
            if (value && W.Get(entity).Flags.Add("MissionEntity")) W.Print($"SetEntityAsMissionEntity {entity}");
        }

        public static void SetCanAttackFriendly(int ped, bool toggle, bool p2)
        {
            if (toggle && W.Get(ped).Flags.Add("CanAttackFriendly")) W.Print($"SetCanAttackFriendly {ped}");
        }

        public static void NetworkSetFriendlyFireOption(bool toggle) => W.Set(ref W.FriendlyFire, toggle, $"NetworkSetFriendlyFireOption {toggle}");

        public static void ClearPedTasks(int ped)
        {
            // The stand-in's peds take no tasks: there is nothing to clear.
        }

        /// <summary>
        /// Giving a weapon the ped already has adds it to the list again and ignores the ammo,
        /// where the game keeps one weapon and adds the ammo.
        /// </summary>
        public static void GiveWeaponToPed(int ped, uint weaponHash, int ammoCount, bool isHidden, bool equipNow)
        {
            W.Get(ped).Weapons.Add(weaponHash);
            W.Print($"GiveWeaponToPed ped {ped} weapon {weaponHash} ammo {ammoCount}");
        }

        public static void RemoveAllPedWeapons(int ped, bool p1)
        {
            var weapons = W.Get(ped).Weapons;
            if (weapons.Count == 0) return;
            weapons.Clear();
            W.Print($"RemoveAllPedWeapons ped {ped}");
        }

        public static int GetFollowPedCamViewMode() => W.CamViewMode;

        public static void SetFollowPedCamViewMode(int viewMode) => W.Set(ref W.CamViewMode, viewMode, $"SetFollowPedCamViewMode {viewMode}");

        public static bool IsControlJustPressed(int inputGroup, int control) => W.Pressed.TryGetValue(control, out var down) && down == W.Now;

        public static bool IsNightvisionActive() => W.NightVision;

        public static void SetNightvision(bool toggle) => W.Set(ref W.NightVision, toggle, $"SetNightvision {toggle}");

        public static bool IsNuiFocused() => W.NuiFocus;

        public static void SetNuiFocus(bool hasFocus, bool hasCursor) => W.Set(ref W.NuiFocus, hasFocus, $"SetNuiFocus {hasFocus} {hasCursor}");

        public static void RegisterNuiCallbackType(string callbackType)
        {
            if (W.NuiCallbacks.Add(callbackType)) W.Print($"RegisterNuiCallbackType {callbackType}");
        }

        public static bool SendNuiMessage(string jsonString)
        {
            W.Print($"SendNuiMessage {jsonString}");
            return true;
        }
    }
}
