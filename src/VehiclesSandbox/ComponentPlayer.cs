/*
 * A per-player component that remembers the vehicle last spawned by /v, so it can be destroyed
 * before the next spawn and on disconnect; LimpiarVehiculo does nothing when none is recorded.
 */
using Rocket.Unturned.Player;
using SDG.Unturned;

namespace VehiclesSandbox
{
    public class ComponentPlayer : UnturnedPlayerComponent
    {
        public InteractableVehicle vehicle = null;

        public void LimpiarVehiculo()
        {
            if (vehicle != null)
            {
                VehicleManager.askVehicleDestroy(vehicle);
            }
        }
    }
}
