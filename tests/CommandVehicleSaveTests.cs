/*
 * Tests the save command end to end. LoadedTruck spawns the player's two-turret truck through "/v
 * 2" and fills in its state, trunk, turret magazine, a plain barricade and a storage crate. The
 * tests then check the record read back from disk, the respawn built from that record, and the
 * cases in which the command refuses to save.
 */
using NortaZo.Helpers;
using NortaZo.Models;
using SDG.Unturned;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class CommandVehicleSaveTests : HostTest
    {
        private const string Saved = "Has actualizado";

        /// <summary>
        /// The bike's owner is a fresh player whose default id differs from the host player's, so
        /// the bike is never the player's own vehicle.
        /// </summary>
        private static void StrangersBikeNear() =>
            VehicleManager.spawnLockedVehicleForPlayerV2(3, new Vector3(5, 0, 5), default, new GameObject().AddComponent<SDG.Unturned.Player>());

        // The player's armoured truck (two turrets), above them, with a stranger's vehicle near; the player looks up at the truck.
        private InteractableVehicle LoadedTruck(out InteractableStorage crate)
        {
            StrangersBikeNear();
            Type("/v 2");
            var truck = VehicleManager.vehicles.Last();
            (truck.fuel, truck.health, truck.batteryCharge, truck.tireAliveMask) = (321, 654, 987, 5);
            truck.trunkItems.loadItem(1, 2, 1, new Item(81, 3, 90, new byte[] { 7 }));
            truck.turrets[1].state = new byte[] { 4, 2 };
            // Euler(0, 90, 180) goes through angleToByte as each angle halved, giving the bytes 0,
            // 45 and 90 checked later.
            BarricadeManager.dropPlantedBarricade(truck.transform, new Barricade(100) { state = new byte[] { 9 } }, new Vector3(1, 2, 3), Quaternion.Euler(0, 90, 180), 11, 22);
            // Asset 101 is a storage asset, so the stub drop attaches an InteractableStorage,
            // which the next line fetches.
            var crateTransform = BarricadeManager.dropPlantedBarricade(truck.transform, new Barricade(101), new Vector3(-1, 2, 0), default, 11, 22);
            crate = crateTransform.GetComponent<InteractableStorage>();
            crate.items.loadItem(0, 0, 0, new Item(81, 1, 100, new byte[0]));
            Host.Player.Player.look.aim.forward = new Vector3(0, 1, 0);
            return truck;
        }

        [Fact]
        public void SaveStoresTheLookedAtVehicleWithItsState()
        {
            var truck = LoadedTruck(out var crate);
            Assert.Contains(Saved, Type("/vsave"));

            // A new database reloaded from the working folder proves the record was written to
            // disk and not only kept in memory.
            var stored = Reread().GetVehicle(Host.Player.CSteamID, 2).Vehicle;
            Assert.Equal("321 654 987 5 Camion Blindado", $"{stored.vehicleFuel} {stored.vehicleLife} {stored.vehicleBattery} {stored.tires} {stored.vehicleAssetName}");
            var item = Assert.Single(SerializationHelper.ByteArrayToObject<List<VehicleItem>>(stored.items));
            Assert.Equal("81 3 90 1 2 1 7", $"{item.id} {item.amount} {item.quality} {item.x} {item.y} {item.rot} {item.state[0]}");
            var barricades = SerializationHelper.ByteArrayToObject<List<VehicleBarricade>>(stored.barricades);
            // The expected values are id 100, point (1, 2, 3), the halved angles 0 45 90, owner
            // 11, group 22 and state byte 9.
            Assert.Equal("100 1 2 3 0 45 90 11 22 9", $"{barricades[0].id} {barricades[0].x} {barricades[0].y} {barricades[0].z} {barricades[0].angleX} {barricades[0].angleY} {barricades[0].angleZ} {barricades[0].owner} {barricades[0].group} {barricades[0].state[0]}");
            Assert.Equal(101, barricades[1].id);
            // Index 1 holds the second turret's state, which LoadedTruck set to {4, 2}.
            Assert.Equal(new byte[] { 4, 2 }, SerializationHelper.ByteArrayToObject<List<byte[]>>(stored.turretsMag)[1]);
            // The save is expected to leave the crate on the live truck empty.
            Assert.Empty(crate.items.items);

            truck.fuel = 100;
            Type("/vsave");
            // A second save of the same vehicle must replace its record, so only one record
            // remains, holding the new fuel.
            Assert.Equal(100, Assert.Single(Reread().GetVehicles(Host.Player.CSteamID)).Vehicle.vehicleFuel);
        }

        [Fact]
        public void VehicleComesBackAsSaved()
        {
            LoadedTruck(out _);
            Type("/vsave");
            Type("/v 2");

            var truck = VehicleManager.vehicles.Last();
            // There are two vehicles, the stranger's bike and the respawned truck, because the
            // respawn replaces the player's earlier truck instead of adding to it.
            Assert.Equal(2, VehicleManager.vehicles.Count);
            Assert.Equal("2 321 654 987 5", $"{truck.id} {truck.fuel} {truck.health} {truck.batteryCharge} {truck.tireAliveMask}");
            var jar = Assert.Single(truck.trunkItems.items);
            Assert.Equal("81 3 90 1 2 1 7", $"{jar.item.id} {jar.item.amount} {jar.item.quality} {jar.x} {jar.y} {jar.rot} {jar.item.state[0]}");
            BarricadeManager.tryGetPlant(truck.transform, out _, out _, out _, out var region);
            var planted = region.barricades[0];
            // The point prints through Vector3.ToString with one decimal place.
            Assert.Equal("100 (1.0, 2.0, 3.0) 0 45 90 11 22 9", $"{planted.barricade.id} {planted.point} {planted.angle_x} {planted.angle_y} {planted.angle_z} {planted.owner} {planted.group} {planted.barricade.state[0]}");
            Assert.Equal(101, region.barricades[1].barricade.id);
            // The storage crate must come back as a storage interactable, not as a plain one.
            Assert.IsType<InteractableStorage>(region.drops[1].interactable);
            Assert.Equal(new byte[] { 4, 2 }, truck.turrets[1].state);
        }

        [Fact]
        public void SaveRefusesWhatItCannotStore()
        {
            // A refusal with no vehicles at all, then again with only the stranger's bike spawned.
            Assert.Contains("No tienes un vehiculo delante tuyo", Type("/vsave"));
            StrangersBikeNear();
            Assert.Contains("No tienes un vehiculo delante tuyo", Type("/vsave"));

            var truck = LoadedTruck(out _);
            // A diagonal downward look is expected to meet more than one vehicle, and the save is
            // refused.
            Host.Player.Player.look.aim.forward = new Vector3(0, -1, 1).normalized;
            Assert.Contains("varios vehiculos", Type("/vsave"));

            Host.Player.Player.look.aim.forward = new Vector3(0, 1, 0);
            truck.isExploded = true;
            // An exploded vehicle and a dead one are both refused with the same message.
            Assert.Contains("en llamas", Type("/vsave"));
            (truck.isExploded, truck.isDead) = (false, true);
            Assert.Contains("en llamas", Type("/vsave"));

            // None of the refused attempts may have written a record.
            Assert.Empty(Reread().GetVehicles(Host.Player.CSteamID));
        }
    }
}
