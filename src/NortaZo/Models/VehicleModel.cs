/*
 * Everything stored for one saved vehicle: asset information, health, fuel, battery, tire mask,
 * and three BinaryFormatter blobs for barricades, trunk items and turret states. A blob is null
 * when capturing that part failed. Newtonsoft writes the byte arrays into the JSON as base64
 * strings.
 */
using SDG.Unturned;
using System;

namespace NortaZo.Models
{
    [Serializable]
    public class VehicleModel
    {
        public String vehicleAssetName { get; set; }
        public Single vehicleSpeedMax { get; set; }
        public Single vehicleSpeedMin { get; set; }
        public EItemRarity vehicleRarity { get; set; }

        public ushort vehicleId { get; set; }
        public ushort vehicleLife { get; set; }
        public ushort vehicleFuel { get; set; }
        public ushort vehicleBattery { get; set; }
        public byte tires { get; set; }
        public byte[] items { get; set; }
        public byte[] barricades { get; set; }
        public byte[] turretsMag { get; set; }
        public String vehicleName { get; set; }
    }
}
