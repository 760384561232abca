/*
 * Switches the game's night vision effect: off when it is active, otherwise on.
 */
using CitizenFX.Core;
using CitizenFX.Core.Native;

namespace warMod
{
    public class NightVision
    {
        public void Toggle()
        {
            bool toggle = true;
            if (API.IsNightvisionActive())
            {
                toggle = false;
            }
            API.SetNightvision(toggle);
        }
    }
}
