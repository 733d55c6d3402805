/*
 * Plugin entry point: Load sets the static Instance, builds the vehicle database and reads
 * Vehicles.json, then hooks player disconnects. Instance must be set before VehicleDatabase is
 * built, because that constructor reads Main.Instance.Directory. On disconnect the player's
 * spawned vehicle is destroyed, and Unload removes that handler.
 */
using NortaZo.Database;
using Rocket.Core.Plugins;
using Rocket.Unturned;
using Rocket.Unturned.Player;

namespace VehiclesSandbox
{
    public class Main : RocketPlugin
    {
        public static Main Instance { get; private set;}
        public VehicleDatabase Database { get; set; }
        protected override void Load()
        {
            Instance = this;

            Database = new VehicleDatabase();
            Database.Reload();

            U.Events.OnPlayerDisconnected += Events_OnPlayerDisconnected;
        }

        private void Events_OnPlayerDisconnected(UnturnedPlayer player)
        {
            try
            {
                // The empty catch ignores any failure, such as GetComponent returning null when
                // the player has no ComponentPlayer.
                player.GetComponent<ComponentPlayer>().LimpiarVehiculo();
            }
            catch
            {

            }
        }

        protected override void Unload()
        {
            U.Events.OnPlayerDisconnected -= Events_OnPlayerDisconnected;
        }
    }
}
