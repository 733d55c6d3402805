/*
 * Tests the stored vehicle records: records are kept per player and per vehicle id, survive a
 * reload from disk, and can be removed. It also tests that the serializer refuses to read back a
 * type it was not asked for.
 */
using NortaZo.Helpers;
using NortaZo.Models;
using Steamworks;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Xunit;

namespace Tests
{
    public class StoreTests : HostTest
    {
        [Fact]
        public void SavedVehiclesSurviveOnDiskPerPlayer()
        {
            var (me, other) = (new CSteamID(1), new CSteamID(2));
            // Both players store vehicle 1 with different fuel, so any mix-up between players
            // shows up as the wrong fuel value.
            Host.Plugin.Database.AddVehicle(me, new VehicleModel { vehicleId = 1, vehicleFuel = 10 });
            Host.Plugin.Database.AddVehicle(other, new VehicleModel { vehicleId = 1, vehicleFuel = 20 });
            Host.Plugin.Database.AddVehicle(me, new VehicleModel { vehicleId = 3 });

            var reread = Reread();
            Assert.Equal(10, reread.GetVehicle(me, 1).Vehicle.vehicleFuel);
            // The player's records read back in the order they were added, ids 1 then 3.
            Assert.Equal(new ushort[] { 1, 3 }, reread.GetVehicles(me).Select(a => a.Vehicle.vehicleId));

            // The removal goes through one reloaded instance, and a further reload proves it
            // reached disk without touching the other player's vehicle 1.
            reread.RemoveVehicle(me, 1);
            Assert.Null(Reread().GetVehicle(me, 1));
            Assert.Equal(20, Reread().GetVehicle(other, 1).Vehicle.vehicleFuel);
        }

        [Fact]
        public void SerializationRefusesATypeOutsideItsList() =>
            Assert.Throws<SerializationException>(() =>
                SerializationHelper.ByteArrayToObject<List<VehicleItem>>(SerializationHelper.ObjectToByteArray(new List<string> { "x" })));
    }
}
