// The start command: warMod on a stand-in FiveM client, driven by the player's commands on standard input.
using System;
using System.Text.Json;
using CitizenFX.Core;
using FiveM;

var host = new Host();
host.Frame();
for (string line; (line = Console.ReadLine()) != null;)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0) continue;
    try
    {
        switch (words[0])
        {
            case "nui":
                Console.WriteLine($"reply: {host.Nui("getItemInfo", JsonSerializer.Serialize(new { itemId = words[1] }))}");
                break;
            case "key":
                host.Key(int.Parse(words[1]), words.Length > 2 ? int.Parse(words[2]) : Host.FrameMs);
                break;
            case "hurt":
                host.Hurt(int.Parse(words[1]), words.Length > 2 ? int.Parse(words[2]) : Sim.Instance.PlayerPed);
                break;
            case "ped":
                Console.WriteLine($"ped {host.AmbientPed()}");
                break;
            case "wait":
                host.Wait(int.Parse(words[1]));
                break;
            default:
                Console.WriteLine("commands: nui <itemId> | key <control> [ms] | hurt <amount> [handle] | ped | wait <ms>");
                continue;
        }
        host.Frame();
    }
    catch (Exception e) { Console.WriteLine($"Error: {e.Message}"); }
}
