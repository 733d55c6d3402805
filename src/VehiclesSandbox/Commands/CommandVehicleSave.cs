/*
 * Handles /vehiclesave: finds the vehicle the caller means, checks that it may be saved, captures
 * its barricades, trunk items, turret states and stats into a VehicleModel, and stores it in the
 * database keyed by caller and vehicle ID. The target is searched for in three ways, each fallback
 * reached through an exception: a plain 25-unit raycast, then RaycastHelper's 20-unit vehicle-only
 * scan for a vehicle the caller owns, then any vehicle within a 20-unit radius when exactly one is
 * present. Saving empties matching storage barricades and the trunk, so those items then exist
 * only in the saved data until /v restores them.
 */
using NortaZo.Helpers;
using NortaZo.Models;
using Rocket.API;
using Rocket.Unturned;
using Rocket.Unturned.Chat;
using Rocket.Unturned.Player;
using SDG.Unturned;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VehiclesSandbox;
using Logger = Rocket.Core.Logging.Logger;

namespace VehiclesSandbox.Commands
{
    internal class CommandVehicleSave : IRocketCommand
    {
        public AllowedCaller AllowedCaller => AllowedCaller.Player;

        public string Name => "vehiclesave";

        public string Help => ":V";

        public string Syntax => string.Empty;

        public List<string> Aliases => new List<string>{"vsave"};

        public List<string> Permissions => new List<string>();

        public void Execute(IRocketPlayer caller, string[] command)
        {
            var player = (UnturnedPlayer)caller;

            try
            {
                // Physics.Raycast with no layer mask stops at the first collider of any kind, and
                // GetComponent checks only that exact transform, so hitting the ground or a part
                // without the component gives null.
                var lookForward = player.Player.look.aim.forward;
                var lookPosition = player.Player.look.aim.position;

                // Lo obtenemos del HIT
                if (Physics.Raycast(lookPosition, lookForward, out var hit, 25f))
                {
                    var interactableVehicle = hit.transform.GetComponent<InteractableVehicle>();
                    // A hit that is not a vehicle throws on purpose to reach the fallbacks; a miss
                    // only prints a message and does not try them.
                    if (interactableVehicle == null)
                        throw new System.Exception();
                    
                    GuardarVehiculo(player, interactableVehicle);
                }
                else
                {
                    UnturnedChat.Say(player, $"No tienes un vehiculo delante tuyo");
                }
            }
            catch
            {
                // En caso de que se intente guardar un vehiculo volteado en visto en caso de mi caso directamente al suelo nos HITea ignorando al mismo vehiculo, por eso lei el codigo y me di cuenta que al crear un Ray() con las respectivas: Forward, Slot.MASK_Vehiculo (67108864) nos lo Hitearia.

                try
                {
                    // This also runs when GuardarVehiculo threw during the first attempt, not only
                    // when the ray found no vehicle.
                    var hit = RaycastHelper.GetVehiclesFromHits(player, 20f);

                    // Only vehicles locked to the caller qualify here; the radius search below
                    // accepts any vehicle and leaves the lock check to FinalizarGuardar.
                    if (hit == null)
                        throw new System.Exception();
                    
                    GuardarVehiculo(player, hit);
                }
                catch
                {
                    // Y si es necesario optar por la ultima opcion esta:
                    
                    var vehiclesRadius = new List<InteractableVehicle>();
                    VehicleManager.getVehiclesInRadius(player.Position, 20f, vehiclesRadius);

                    // Exactly one vehicle in range is required; for example, two vehicles within
                    // 20 units produce the several-vehicles message and nothing is saved.
                    if (vehiclesRadius.Count > 1)
                    {
                        UnturnedChat.Say(player, $"Se han registrado varios vehiculos y solo podemos guardar uno.");
                        return;
                    }
                    
                    if (!(vehiclesRadius.Count > 0))
                    {
                        UnturnedChat.Say(player, $"No tienes un vehiculo delante tuyo");
                        return;
                    }

                    GuardarVehiculo(player, vehiclesRadius[0]);
                }
            }
        }

        /// <summary>
        /// For a null vehicle it repeats the radius search, refuses while the caller is in a
        /// vehicle, and calls itself with the single vehicle found; a non-null vehicle goes
        /// straight to FinalizarGuardar.
        /// </summary>
        private void GuardarVehiculo(UnturnedPlayer caller, InteractableVehicle vehicle)
        {
            if (vehicle == null)
            {

                var vehiclesRadius = new List<InteractableVehicle>();
                VehicleManager.getVehiclesInRadius(caller.Position, 20f, vehiclesRadius);

                if (caller.IsInVehicle)
                {
                    UnturnedChat.Say(caller, $"Tienes que salirte del auto para guardarlo");
                    return;
                }
                if (vehiclesRadius.Count > 1)
                {
                    UnturnedChat.Say(caller, $"Se han registrado varios vehiculos y solo podemos guardar uno.");
                    return;
                }
                if (!(vehiclesRadius.Count > 0))
                {
                    UnturnedChat.Say(caller, $"No tienes un vehiculo delante tuyo");
                    return;
                }

                GuardarVehiculo(caller, vehiclesRadius[0]);
            }
            else
            {
                FinalizarGuardar(caller,  vehicle);
            }
        }

        private void FinalizarGuardar(UnturnedPlayer caller, InteractableVehicle vehicle)
        {
            // Exploded and dead vehicles are both refused, with the same message.
            if (vehicle.isExploded == true)
            {
                UnturnedChat.Say(caller, $"No puedes guardar un vehiculo en llamas");
                return;
            }

            if (vehicle.isDead == true)
            {
                UnturnedChat.Say(caller, $"No puedes guardar un vehiculo en llamas");
                return;
            }

            // A locked vehicle can be saved only by its lock owner; an unlocked vehicle can be
            // saved by any caller who reaches it.
            if (vehicle.isLocked && vehicle.lockedOwner != caller.CSteamID)
            {
                UnturnedChat.Say(caller, $"No tienes un vehiculo delante tuyo");
                return;
            }

            var items = new List<VehicleItem>();
            var barricades = new List<VehicleBarricade>();
            var turretsMags = new List<byte[]>();

            // Each blob stays null when its section throws, and the VehicleModel below then stores
            // null for that part.
            byte[] barricadesData = null;
            byte[] itemsData = null;
            byte[] turretsMagData = null;

            // BARRICADES
            try
            {
                // If this leaves barricadeRegion null, the foreach throws and the catch leaves
                // barricadesData null.
                BarricadeManager.tryGetPlant(vehicle.transform, out var x, out var y, out var index, out var barricadeRegion);

                foreach (var barricade in barricadeRegion.barricades)
                {
                    var vbarricade = new VehicleBarricade
                    {
                        id = barricade.barricade.id,
                        angleX = barricade.angle_x,
                        angleY = barricade.angle_y,
                        angleZ = barricade.angle_z,
                        group = barricade.group,
                        health = barricade.barricade.health,
                        objectActiveDay = barricade.objActiveDate,
                        owner = barricade.owner,
                        state = barricade.barricade.state,
                        x = barricade.point.x,
                        y = barricade.point.y,
                        z = barricade.point.z
                    };

                    barricades.Add(vbarricade);

                    // For storage barricades, the matching drop's items are cleared; the
                    // barricade's state bytes were already copied into vbarricade above, before
                    // this clear.
                    if (barricade.barricade.asset is ItemStorageAsset)
                    {
                        // The drop is matched by comparing formatted position strings, so
                        // positions that format the same count as equal; FirstOrDefault gives null
                        // when none matches, and the null-conditional chain then does nothing.
                        var b = barricadeRegion.drops.Where(barricadeDrop => barricadeDrop.interactable is InteractableStorage && barricadeDrop.interactable.gameObject.transform.localPosition.ToString() == barricade.point.ToString()).FirstOrDefault();
                        (b?.interactable as InteractableStorage)?.items.clear();
                    }
                }

                barricadesData = SerializationHelper.ObjectToByteArray(barricades);
            }
            catch
            {
                barricades = null;
            }

            // Trunk items and turret states share one try: a failure in either leaves itemsData
            // null, while turretsMags keeps whatever was added before the throw and is still
            // serialized below.
            try
            {
                foreach (var itemjar in vehicle.trunkItems.items)
                {
                    var item = new VehicleItem
                    {
                        id = itemjar.item.id,
                        amount = itemjar.item.amount,
                        durability = itemjar.item.durability,
                        quality = itemjar.item.quality,
                        metadata = itemjar.item.metadata,
                        rot = itemjar.rot,
                        state = itemjar.item.state,
                        x = itemjar.x,
                        y = itemjar.y
                    };

                    items.Add(item);
                }

                // With zero turrets an empty list is saved and CommandV's restore loop runs zero
                // times; otherwise the state at index i belongs to turret i.
                if (vehicle.turrets.Length == 0)
                {
                    turretsMags = new List<byte[]>() { };
                }
                else
                {
                    turretsMags = new List<byte[]>();

                    for (int i = 0; i < vehicle.turrets.Length; i++)
                    {
                        turretsMags.Add(vehicle.turrets[i].state);
                    }
                }

                itemsData = SerializationHelper.ObjectToByteArray(items);
            }
            catch
            {
                itemsData = null;
                items = null;
            }

            try
            {
                // This has its own try, so a failure here leaves only turretsMagData null.
                turretsMagData = SerializationHelper.ObjectToByteArray(turretsMags);
            }
            catch
            {
                turretsMagData = null;
            }


            // vehicleName is left empty, and the asset's display name goes into vehicleAssetName;
            // speed and rarity are also copied from the asset.
            var vehicleData = new VehicleModel
            {
                vehicleSpeedMax = vehicle.asset.speedMax,
                vehicleSpeedMin = vehicle.asset.speedMin,
                vehicleRarity = vehicle.asset.rarity,
                vehicleAssetName = vehicle.asset.vehicleName,
                vehicleName = "",
                barricades = barricadesData,
                items = itemsData,
                tires = vehicle.tireAliveMask,
                turretsMag = turretsMagData,
                vehicleBattery = vehicle.batteryCharge,
                vehicleFuel = vehicle.fuel,
                vehicleId = vehicle.id,
                vehicleLife = vehicle.health
            };


            try
            {
                // The trunk is emptied only after its contents were captured above; a failure here
                // is ignored and the save still goes ahead.
                vehicle.trunkItems.clear();
            }
            catch
            {
            }

            // AddVehicle replaces an entry with the same owner and vehicle ID or adds a new one,
            // then rewrites the JSON file; the vehicle itself stays in the world.
            Main.Instance.Database.AddVehicle(caller.CSteamID, vehicleData);
            UnturnedChat.Say(caller.CSteamID,
                $"Has actualizado ahora cuando te givees el vehiculo te lo dara exactamente como lo guardaste");
        }
    }
}
