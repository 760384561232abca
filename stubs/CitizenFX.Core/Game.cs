// Stand-in for the game types of FiveM's CitizenFX.Core client library: only what warMod calls.
using System;
using System.Threading.Tasks;
using CitizenFX.Core.Native;

namespace CitizenFX.Core
{
    public struct Vector3
    {
        public float X, Y, Z;

        public Vector3(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.X + b.X, a.Y + b.Y, a.Z + b.Z);

        public static Vector3 operator *(Vector3 v, float scale) => new(v.X * scale, v.Y * scale, v.Z * scale);

        // Heading in degrees, as GTA counts it: 0 looks north (+Y), 90 west (-X).
        internal static Vector3 Facing(float heading)
        {
            double radians = heading * Math.PI / 180;
            return new Vector3((float)-Math.Sin(radians), (float)Math.Cos(radians), 0f);
        }

        public override string ToString() => $"{X:0.##} {Y:0.##} {Z:0.##}";
    }

    public enum PedHash : uint
    {
        Blackops01SMY = 0xB3F3EE34,
        Blackops02SMY = 0x7A05FA59,
        Blackops03SMY = 0x5076A73B,
        Armoured01SMM = 0x95C76ECD,
        Armoured02SMM = 0x63858A4A,
        Marine01SMY = 0x65793043,
        Marine02SMY = 0x58D696FE,
        Marine03SMY = 0x72C0CAD2,
        Marine01SMM = 0xF2DAA2ED,
        Marine02SMM = 0xF0259D83,
    }

    public class Ped
    {
        public int Handle { get; }

        internal Ped(int handle) => Handle = handle;

        public bool IsDead => API.IsPedDeadOrDying(Handle, true);

        public float Heading => Sim.Instance.Get(Handle).Heading;

        /// <summary>
        /// Flat, built from heading alone (Z is 0), whereas FiveM reads the game's forward vector,
        /// which follows pitch.
        /// </summary>
        public Vector3 ForwardVector => Vector3.Facing(Heading);
    }

    public class Vehicle
    {
        public int Handle { get; }

        public Vehicle(int handle) => Handle = handle;

        /// <summary>
        /// Set-only and kept as names in Flags, whereas FiveM's properties can also be read.
        /// </summary>
        public bool NeedsToBeHotwired { set => Flag(nameof(NeedsToBeHotwired), value); }
        public bool PreviouslyOwnedByPlayer { set => Flag(nameof(PreviouslyOwnedByPlayer), value); }
        public bool IsPersistent { set => Flag(nameof(IsPersistent), value); }
        public bool IsStolen { set => Flag(nameof(IsStolen), value); }
        public bool IsWanted { set => Flag(nameof(IsWanted), value); }

        void Flag(string name, bool value)
        {
            var flags = Sim.Instance.Get(Handle).Flags;
            if (value) flags.Add(name);
            else flags.Remove(name);
        }

        // The stand-in's world is flat and has no terrain: what is created already stands on it.
        public bool PlaceOnGround() => Sim.Instance.Get(Handle) != null;
    }

    public static class World
    {
        public static Task<Ped> CreatePed(PedHash model, Vector3 position, float heading = 0f)
        {
            // Already complete and never null, whereas FiveM first loads the model and gives null
            // on failure.
            var ped = API.Spawn("Ped", (uint)model, position.X, position.Y, position.Z, heading);
            return Task.FromResult(new Ped(ped.Handle));
        }
    }

    public static class Game
    {
        public static Ped PlayerPed => new(Sim.Instance.PlayerPed);
    }

    public static class GameplayCamera
    {
        public static Vector3 ForwardVector => Vector3.Facing(Game.PlayerPed.Heading + RelativeHeading);

        public static float RelativeHeading
        {
            get => Sim.Instance.CamHeading;
            set => Sim.Instance.Set(ref Sim.Instance.CamHeading, value, $"SetGameplayCamRelativeHeading {value}");
        }
    }
}
