/*
 * Groups three typed item lists in one object; each list is null until assigned.
 */
using System.Collections.Generic;
using CitizenFX.Core;
using CitizenFX.Core.Native;

namespace warMod
{
    public class Inventory
    {
        public List<MedKit> medkits { get; set; }
        public List<Armour> armours { get; set; }
        public List<NightVision> nightvisions { get; set; }
    }
}
