/*
 * Static lookup tables shared across the mod. They hold vehicle model names in five lists that the
 * UI's vehicle command indexes by category and position, ped model hashes for two teams, and
 * unsigned number lists grouped under category names. All are public static fields, so every
 * caller shares them and can change them at run time.
 */
using System.Collections.Generic;
using CitizenFX.Core;

namespace warMod
{
    class Objects
    {
        /// <summary>
        /// Order matters: the UI sends zero-based indexes into these lists, and vehicle category
        /// numbers 1 to 5 map to landVehicles, planes, helicopters, boats and specialVehicles in
        /// that order.
        /// </summary>
        public static List<string> landVehicles = new List<string> { "apc", "barracks", "barracks2", "barrage", "chernobog", "crusader", "halftrack", "rhino", "vetir", "insurgent", "winky", "squaddie" };
        public static List<string> planes = new List<string> { "avenger", "bombushka", "hydra", "lazer", "molotok", "nokota", "starling", "strikeforce", "titan", "tula", "volatol" };
        public static List<string> helicopters = new List<string> { "akula", "annihilator", "annihilator2", "cargobob3", "hunter", "savage", "valkyrie" };
        public static List<string> boats = new List<string> { "dinghy5", "patrolboat", "seashark" };
        public static List<string> specialVehicles = new List<string> { "trailersmall2", "bulldozer", "enduro", "manchez2", "scorcher", "verus" };
        /// <summary>
        /// Five models per team, in the same order as unit choices 1–5 and 6–10 in NUIController.
        /// </summary>
        public static List<PedHash> pedHash_team1 = new List<PedHash>() { PedHash.Blackops01SMY, PedHash.Blackops02SMY, PedHash.Blackops03SMY, PedHash.Armoured01SMM, PedHash.Armoured02SMM };
        public static List<PedHash> pedHash_team2 = new List<PedHash>() { PedHash.Marine01SMY, PedHash.Marine02SMY, PedHash.Marine03SMY, PedHash.Marine01SMM, PedHash.Marine02SMM };
        /// <summary>
        /// Stored as uint because some values, such as 2578377531, exceed int.MaxValue
        /// (2147483647).
        /// </summary>
        public static List<uint> Pistols = new List<uint>() { 584646201, 1593441988, 453432689, 2578377531, 3249783761, 3415619887, 3218215474, 2285322324, 137902532, 3696079510 };
        public static List<uint> Shotgun = new List<uint>() { 3800352039, 2640438543, 984333226, 487013001, 1432025498, 2828843422 };
        public static List<uint> SMG = new List<uint>() { 4024951519, 171789620, 3675956304, 324215364, 3173288789, 736523883, 2024373456 };
        public static List<uint> LMG = new List<uint>() { 2144741730, 3686625920, 1627465347, 2634544996 };
        public static List<uint> Rifle = new List<uint>() { 2937143193, 3220176749, 961495388, 2132975508, 2228681469, 2210333304, 4208062921, 1649403952, 3231910285, 2526821735 };
        public static List<uint> Sniper = new List<uint>() { 205991906, 177293209, 3342088282, 1785463520, 100416529 };
        public static List<uint> Throwable = new List<uint>() { 2694266206, 2481070269, 615608432, 2874559379, 4256991824, 741814745 };
        public static List<uint> Launchers = new List<uint>() { 125959754, 1672152130, 2982836145 };
        public static List<uint> Special = new List<uint>() { 101631238, 2343591895, 2578778090, 883325847, 419712736 };
        public static List<uint> Buildings = new List<uint>() { 132273106, 1765283457, 2437639192, 1525186387 };
    }
}
