/*
 * Tests the spawn command: its usage text, spawning by id, replacement of the player's earlier
 * vehicle, matching part of a name, and removal of the vehicle on disconnect.
 */
using SDG.Unturned;
using System.Linq;
using Xunit;

namespace Tests
{
    public class CommandVehicleTests : HostTest
    {
        [Fact]
        public void NoArgumentSaysTheUsage()
        {
            Assert.Contains("/v <ID>", Type("/v"));
            Assert.Empty(VehicleManager.vehicles);
        }

        [Fact]
        public void IdSpawnsALockedVehicleThatTheNextOneReplaces()
        {
            Assert.Contains("Giveado: 1", Type("/v 1"));
            var vehicle = Assert.Single(VehicleManager.vehicles);
            Assert.Equal(1, vehicle.id);
            Assert.Equal(Host.Player.CSteamID, vehicle.lockedOwner);

            // The alias "vehicle" reaches the same command, and the new spawn replaces the first
            // vehicle.
            Type("/vehicle 3");
            Assert.Equal(3, Assert.Single(VehicleManager.vehicles).id);
        }

        [Theory]
        [InlineData("/vv BliNDado", 2)]
        [InlineData("/vsandbox avion", 0)]
        public void PartOfANameSpawnsTheAssetThatHoldsIt(string line, int id)
        {
            Type(line);
            Assert.Equal(id, VehicleManager.vehicles.SingleOrDefault()?.id ?? 0);
        }

        [Fact]
        public void DisconnectDestroysThePlayersVehicle()
        {
            Type("/v 1");
            Host.Stop();
            Assert.Empty(VehicleManager.vehicles);
        }
    }
}
