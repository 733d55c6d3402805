/*
 * Handles /vehicle and its aliases: resolves the argument to a vehicle ID, then spawns that
 * vehicle locked to the caller, restored from the caller's saved entry when one exists. The
 * vehicle recorded in ComponentPlayer is destroyed first, so a new spawn replaces the previous
 * one. When there is no saved entry, the resulting exception moves control to the outer catch,
 * which spawns a plain vehicle of that ID instead.
 */
using NortaZo.Helpers;
using NortaZo.Models;
using Rocket.API;
using Rocket.Unturned.Chat;
using Rocket.Unturned.Player;
using SDG.Unturned;
using System.Collections.Generic;
using Logger = Rocket.Core.Logging.Logger;

namespace VehiclesSandbox.Commands
{
    internal class CommandV : IRocketCommand
    {
        public AllowedCaller AllowedCaller => AllowedCaller.Player;

        public string Name => "vehicle";

        public string Help => ":V";

        public string Syntax => string.Empty;

        public List<string> Aliases => new List<string> { "v", "vsandbox", "vv" };

        public List<string> Permissions => new List<string>();

        public void Execute(IRocketPlayer caller, string[] command)
        {
            var player = (UnturnedPlayer)caller;

            if (command.Length == 0)
            {
                UnturnedChat.Say(player, "/v <ID>");
                return;
            }

            // A numeric argument is used directly as the asset ID, so "/v 120" asks for ID 120;
            // any other text is treated as part of a vehicle name.
            if (ushort.TryParse(command[0], out ushort vehicleId))
            {
                GiveVehicle(player, vehicleId);
            }
            else
            {
                // Case-insensitive substring search over the vehicle assets, where the first asset
                // the loop reaches wins. An assetId of 0 marks "not found"; in that case nothing
                // is spawned and the player gets no message.
                ushort assetId = 0;
                var vehicleAssets = Assets.find(EAssetType.VEHICLE);
                foreach (VehicleAsset vehicle in vehicleAssets)
                {
                    if (vehicle != null)
                    {
                        if (vehicle.vehicleName != null)
                        {
                            if (vehicle.vehicleName.ToLower().Contains(command[0].ToLower()))
                            {
                                assetId = vehicle.id;
                                break;
                            }
                        }
                    }
                }

                if (assetId != 0)
                    GiveVehicle(player, assetId);
            }
        }

        private void GiveVehicle(UnturnedPlayer player, ushort idVehicle)
        {
            try
            {
                // GetVehicle returns null when nothing is saved, so reading vehicleData.Id below
                // throws and control passes to the catch branch.
                var vehicleData = Main.Instance.Database.GetVehicle(player.CSteamID, idVehicle);
                player.GetComponent<ComponentPlayer>().LimpiarVehiculo();

                Logger.Log(vehicleData.Id.ToString());

                var coordenadas = player.Position;
                coordenadas.y += 10;

                // Guardar en variable Vehicle
                var vehicle = VehicleManager.spawnLockedVehicleForPlayerV2(vehicleData.Vehicle.vehicleId, coordenadas, player.Player.transform.rotation, player.Player);
                // The new vehicle is recorded on the player's component so the next /v or a
                // disconnect can destroy it.
                player.GetComponent<ComponentPlayer>().vehicle = vehicle;

                // Saved barricades are replayed only when tryGetPlant finds a barricade region for
                // the spawned vehicle.
                if (BarricadeManager.tryGetPlant(vehicle.transform, out byte x, out byte y, out _, out _))
                {
                    var list = SerializationHelper.ByteArrayToObject<List<VehicleBarricade>>(vehicleData.Vehicle.barricades);

                    foreach (var vehicleBarricade in list)
                    {
                        var barricade = new Barricade(vehicleBarricade.id);
                        // BarricadeData only bundles the saved values; the planting call below
                        // reads them back and converts each stored byte angle to degrees with
                        // MeasurementTool.byteToAngle.
                        var barricadeData = new BarricadeData(barricade, new UnityEngine.Vector3(vehicleBarricade.x, vehicleBarricade.y, vehicleBarricade.z), vehicleBarricade.angleX, vehicleBarricade.angleY, vehicleBarricade.angleZ, vehicleBarricade.owner, vehicleBarricade.group, vehicleBarricade.objectActiveDay, vehicle.instanceID);
                        // The saved state bytes are copied onto the new barricade before it is
                        // planted.
                        barricadeData.barricade.state = vehicleBarricade.state;

                        BarricadeManager.dropPlantedBarricade(vehicle.transform, barricadeData.barricade, barricadeData.point, UnityEngine.Quaternion.Euler(MeasurementTool.byteToAngle(barricadeData.angle_x), MeasurementTool.byteToAngle(barricadeData.angle_y), MeasurementTool.byteToAngle(barricadeData.angle_z)), barricadeData.owner, barricadeData.group);
                    }

                }

                // Each restore step from here on has its own empty catch, so a null or unreadable
                // blob skips only that part and the rest of the vehicle is still restored.
                try
                {
                    var items = SerializationHelper.ByteArrayToObject<List<VehicleItem>>(vehicleData.Vehicle.items);
                    // loadItem puts each item back at its saved grid x, y and rotation.
                    items.ForEach(k => vehicle.trunkItems.loadItem(k.x, k.y, k.rot, new Item(k.id, k.amount, k.quality, k.state)));
                }
                catch
                {
                }

                // Health, fuel, tire mask and battery are applied to the spawned vehicle through
                // the VehicleManager send methods.
                VehicleManager.sendVehicleHealth(vehicle, vehicleData.Vehicle.vehicleLife);
                VehicleManager.sendVehicleFuel(vehicle, vehicleData.Vehicle.vehicleFuel);
                VehicleManager.sendVehicleTireAliveMask(vehicle, vehicleData.Vehicle.tires);
                VehicleManager.sendVehicleBatteryCharge(vehicle, vehicleData.Vehicle.vehicleBattery);

                try
                {
                    // State i is written to turret i, matching the order used at save time; a list
                    // longer than the turret array throws on the extra index, and the empty catch
                    // keeps the states already set.
                    var turretsMags = SerializationHelper.ByteArrayToObject<List<byte[]>>(vehicleData.Vehicle.turretsMag);
                    if (!(turretsMags.Count < 0))
                    {
                        for (int i = 0; i < turretsMags.Count; i++)
                        {
                            vehicle.turrets[i].state = turretsMags[i];
                        }
                    }
                }
                catch
                {
                }
            }
            catch
            {
                // If the failure came after the restored vehicle was recorded on the component,
                // LimpiarVehiculo below destroys that partial spawn before the plain vehicle is
                // created without any saved state.
                UnturnedChat.Say(player, $"Giveado: {idVehicle}");
                var coordenadas = player.Position;
                coordenadas.y += 10;

                player.GetComponent<ComponentPlayer>().LimpiarVehiculo();

                var vehicle = VehicleManager.spawnLockedVehicleForPlayerV2(idVehicle, coordenadas,
                    player.Player.transform.rotation, player.Player);

                player.GetComponent<ComponentPlayer>().vehicle = vehicle;
            }

        }
    }
}
