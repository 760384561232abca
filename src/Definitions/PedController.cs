/*
 * On each tick, walks every ped returned by the native ped search and schedules each dead or dying
 * one for deletion five seconds later.
 */
using System;
using System.Threading.Tasks;
using CitizenFX.Core;
using CitizenFX.Core.Native;

namespace warMod
{
    class PedController : BaseScript
    {
        public PedController()
        {
            Tick += PedLoop;
        }

        public async Task PedLoop()
        {
            int ped = -1;
            int handle = API.FindFirstPed(ref ped);

             do {
                if(API.IsPedDeadOrDying(ped, false))
                {
                    RemovePed(ped);
                }

            } while (API.FindNextPed(handle, ref ped));

            API.EndFindPed(handle);
            await Delay(0);
        }

        /// <summary>
        /// The caller's search loop does not wait for this five-second delay, so several deletions
        /// can be pending at once.
        /// </summary>
        public async void RemovePed(int ped)
        {
            await Delay(5000);
            API.DeletePed(ref ped);
        }
    }
}
