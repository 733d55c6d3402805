// Stand-in for the Rocket mod framework (Rocket.API, Rocket.Core, Rocket.Unturned), which is not to be had here:
// what the plug-in calls, and the calls its host makes to load it and to fire its events. Chat and log go to the console.
using Rocket.API;
using Rocket.Unturned.Player;
using Steamworks;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Rocket.API
{
    public enum AllowedCaller { Console, Player, Both }

    public interface IRocketPlayer { }

    public interface IRocketCommand
    {
        string Name { get; }
        List<string> Aliases { get; }
        void Execute(IRocketPlayer caller, string[] command);
    }
}

namespace Rocket.Core.Logging
{
    public static class Logger
    {
        public static void Log(string message, ConsoleColor color = ConsoleColor.White) => Console.WriteLine(message);
    }
}

namespace Rocket.Core.Plugins
{
    public abstract class RocketPlugin
    {
        public string Directory => Path.Combine(Environment.CurrentDirectory, "Plugins", GetType().Assembly.GetName().Name);

        protected virtual void Load() { }
        protected virtual void Unload() { }

        public void LoadPlugin() => Load();
        public void UnloadPlugin() => Unload();
    }
}

namespace Rocket.Unturned
{
    public static class U
    {
        public static readonly UnturnedEvents Events = new UnturnedEvents();
    }

    public class UnturnedEvents
    {
        public event Action<UnturnedPlayer> OnPlayerDisconnected;

        public void FirePlayerDisconnected(UnturnedPlayer player) => OnPlayerDisconnected?.Invoke(player);
    }
}

namespace Rocket.Unturned.Chat
{
    public static class UnturnedChat
    {
        public static void Say(UnturnedPlayer player, string message) => Say(player.CSteamID, message);
        public static void Say(CSteamID player, string message) => Console.WriteLine($"[chat {player}] {message}");
    }
}

namespace Rocket.Unturned.Player
{
    public class UnturnedPlayer : IRocketPlayer
    {
        public UnturnedPlayer(SDG.Unturned.Player player) { Player = player; }

        public SDG.Unturned.Player Player { get; }
        public CSteamID CSteamID => Player.steamID;
        public Vector3 Position => Player.transform.position;
        /// <summary>
        /// This stub keeps a plain flag that stays false unless something sets it, whereas Rocket's
        /// UnturnedPlayer works it out from the vehicle the player is in.
        /// </summary>
        public bool IsInVehicle { get; set; }
        public T GetComponent<T>() => Player.GetComponent<T>();
    }

    public class UnturnedPlayerComponent : MonoBehaviour { }
}
