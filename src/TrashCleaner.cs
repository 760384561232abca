/*
 * Scans every vehicle returned by the native vehicle search and schedules each one whose engine or
 * body health is zero or below for deletion after five seconds.
 */
using System;
using System.Threading.Tasks;
using CitizenFX.Core;
using CitizenFX.Core.Native;

namespace warMod
{
    public class TrashCleaner : BaseScript
    {
        public static async Task CleanDestroyedVehicles()
        {
            int vehicle = -1;
            int handle = API.FindFirstVehicle(ref vehicle);

            do
            {
                // The one-frame wait on each vehicle spreads the health checks across frames
                // instead of running the whole scan at once.
                await Delay(1);

                float engineHealth = API.GetVehicleEngineHealth(vehicle);
                float bodyHealth = API.GetVehicleBodyHealth(vehicle);

                if (engineHealth <= 0f || bodyHealth <= 0f)
                {
                    RemoveVehicle(vehicle);
                }
            } while (API.FindNextVehicle(handle, ref vehicle));

            API.EndFindVehicle(handle);
            await Delay(10);
        }

        public static async void RemoveVehicle(int vehicle)
        {
            await Delay(5000);
            API.DeleteVehicle(ref vehicle);
        }
    }
}
