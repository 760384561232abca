/*
 * Consumable items that act on the local player's ped. A medkit heals up to the ped's max health
 * and keeps any healing it could not use. Armour fills the ped's armour to the player's maximum.
 */
using CitizenFX.Core;
using CitizenFX.Core.Native;

namespace warMod
{
    public class MedKit
    {
        public int HealingAmount { get; set; }
        public MedKit(int healingAmount)
        {
            HealingAmount = healingAmount;
        }
        public void Consume()
        {
            int player = API.GetPlayerPed(-1);
            int health = API.GetEntityHealth(player);
            int maxHealth = API.GetPedMaxHealth(player);
            // Example: health 150, max 200 and amount 100 give 250 > 200, so health becomes 200
            // and 50 healing stays in the kit.
            if (HealingAmount + health > maxHealth)
            {
                HealingAmount = HealingAmount + health - maxHealth;
                API.SetEntityHealth(player, maxHealth);
            }
            else
            {
                int hp = health + HealingAmount;
                HealingAmount = 0;
                API.SetEntityHealth(player, hp);
            }
        }
    }
    public class Armour
    {
        public void Consume()
        {
            int player = API.GetPlayerPed(-1);
            int armour = API.GetPlayerMaxArmour(API.PlayerId());
            API.SetPedArmour(player, armour);
        }
    }
}
