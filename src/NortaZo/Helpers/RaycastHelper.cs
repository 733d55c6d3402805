/*
 * Casts a ray from the player's aim, limited to the vehicle layer, and returns a vehicle locked to
 * that player, or null when no hit qualifies. Every hit within maxDistance is checked, not only
 * the first, so an owned vehicle behind another collider can still be found.
 */
using SDG.Unturned;
using Rocket.Unturned.Player;
using UnityEngine;

namespace NortaZo.Helpers
{
    internal class RaycastHelper
    {
        public static InteractableVehicle GetVehiclesFromHits(UnturnedPlayer player, float maxDistance)
        {
            var raycastHit = Physics.RaycastAll(new Ray(player.Player.look.aim.position, player.Player.look.aim.forward), maxDistance, RayMasks.VEHICLE);

            InteractableVehicle vehicle = null;

            for (var i = 0; i < raycastHit.Length; i++)
            {
                var vehicleParent = raycastHit[i].transform.GetComponentInParent<InteractableVehicle>();
                // Later hits overwrite earlier ones, so when the player owns several vehicles
                // along the ray, the last match in the hit array is returned.
                if (vehicleParent.lockedOwner == player.CSteamID)
                    vehicle = vehicleParent; 
            }

            return vehicle;
        }
    }
}
