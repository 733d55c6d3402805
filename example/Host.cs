/*
 * Builds an in-process game server for the vehicle plug-in. The constructor resets the static
 * vehicle list and asset registry, registers three vehicle assets plus a barricade (id 100) and a
 * storage barricade (id 101), and loads the plug-in. It then instantiates every concrete command
 * type from the plug-in's assembly and builds one player body carrying every player-component
 * type. Type dispatches a chat line to a command. Stop fires the disconnect event and then unloads
 * the plug-in.
 */
using Rocket.API;
using Rocket.Unturned;
using Rocket.Unturned.Player;
using SDG.Unturned;
using Steamworks;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VehiclesSandbox;

namespace Example
{
    // The host's part, as the game server plays it: its assets, the plug-in loaded, its commands found, one player connected.
    public class Host
    {
        public readonly Main Plugin = new Main();
        public readonly UnturnedPlayer Player;
        private readonly List<IRocketCommand> commands;

        public Host()
        {
            // The vehicle list and asset registry are static, so they outlive a Host; clearing
            // them gives every new Host no vehicles and exactly the five assets below.
            VehicleManager.vehicles.Clear();
            Assets.registered.Clear();
            Assets.registered.AddRange(new Asset[]
            {
                new VehicleAsset { id = 1, vehicleName = "Jeep Rojo", speedMin = -6, speedMax = 12, rarity = EItemRarity.COMMON, health = 400, fuel = 500, battery = 1000 },
                new VehicleAsset { id = 2, vehicleName = "Camion Blindado", speedMin = -5, speedMax = 9, rarity = EItemRarity.RARE, health = 900, fuel = 800, battery = 1500, turrets = 2 },
                new VehicleAsset { id = 3, vehicleName = "Moto Veloz", speedMin = -3, speedMax = 20, rarity = EItemRarity.UNCOMMON, health = 150, fuel = 200, battery = 500 },
                new ItemBarricadeAsset { id = 100, health = 300 },
                new ItemStorageAsset { id = 101, health = 200 }
            });

            Plugin.LoadPlugin();
            // Every non-abstract type in the assembly that holds Main is collected once, and the
            // two lookups below reuse the list.
            var types = typeof(Main).Assembly.GetTypes().Where(t => !t.IsAbstract).ToList();
            // Each command is built through its parameterless constructor, so a command type
            // without one makes Activator throw here and the Host fails to start.
            commands = types.Where(typeof(IRocketCommand).IsAssignableFrom).Select(t => (IRocketCommand)Activator.CreateInstance(t)).ToList();

            var body = new GameObject().AddComponent<SDG.Unturned.Player>();
            body.steamID = new CSteamID(76561198000000001);
            // The aim starts at eye height over the ground plane at y = 0, looking forward and
            // slightly downward.
            body.look.aim.position = new Vector3(0, 1.5f, 0);
            body.look.aim.forward = new Vector3(0, -0.2f, 1).normalized;
            // Each player-component type is attached to the body, so code that calls GetComponent
            // on the player finds it.
            types.Where(typeof(UnturnedPlayerComponent).IsAssignableFrom).ToList().ForEach(t => body.gameObject.AddComponent(t));
            Player = new UnturnedPlayer(body);
        }

        public void Type(string line)
        {
            // The first character, the slash, is dropped before the line is split on spaces, so
            // "/v 2" gives ["v", "2"]. A line must therefore hold at least one character, or
            // Substring throws.
            var words = line.Substring(1).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // The first word is compared with the command's Name and every alias, ignoring case. A
            // bare "/" gives no words, so no command matches and the line is reported as unknown.
            var command = commands.FirstOrDefault(c => words.Length > 0 && c.Aliases.Prepend(c.Name).Any(n => n.Equals(words[0], StringComparison.OrdinalIgnoreCase)));
            if (command == null)
                Console.WriteLine($"Unknown command: {line}");
            else
                command.Execute(Player, words.Skip(1).ToArray());
        }

        public void Stop()
        {
            // Disconnect fires before unloading, so the plug-in's disconnect handlers are still
            // attached when it runs.
            U.Events.FirePlayerDisconnected(Player);
            Plugin.UnloadPlugin();
        }
    }
}
