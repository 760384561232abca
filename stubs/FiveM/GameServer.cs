// Stand-in for warMod's game server, another program: the Server:* events that the client sends.
using System;
using System.Collections.Generic;
using System.Linq;

namespace FiveM
{
    public class GameServer
    {
        public const string PlayerName = "Player";
        readonly Host host;
        readonly Dictionary<string, (int team, int role)> players = new();

        public GameServer(Host host) => this.host = host;

        public void Receive(string eventName, object[] args)
        {
            switch (eventName)
            {
                case "Server:AddRole":
                    players[PlayerName] = (Convert.ToInt32(args[0]), Convert.ToInt32(args[1]));
                    host.ToClient("Client:SetRole", players[PlayerName].role);
                    break;
                case "Server:GetPlayers":
                    host.ToClient("Client:GetPlayers", Team(1), Team(2));
                    break;
                case "Server:SetBuilding":
                    host.ToClient("Client:AddShop", args[4], args[1], args[2], args[3]);
                    break;
            }
        }

        string Team(int team) => string.Join(":", players.Where(p => p.Value.team == team).Select(p => p.Key));
    }
}
