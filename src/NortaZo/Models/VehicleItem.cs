/*
 * Snapshot of one trunk item: its asset ID, amount, quality and state, plus the grid slot x, y and
 * rotation used to put it back in the same place.
 */
using System;

namespace NortaZo.Models
{
    [Serializable]
    public class VehicleItem
    {
        public ushort id { get; set; }
        public byte durability { get; set; }
        public byte[] metadata { get; set; }
        public byte amount { get; set; }
        public byte quality { get; set; }
        public byte[] state { get; set; }
        public byte x { get; set; }
        public byte y { get; set; }
        public byte rot { get; set; }
    }
}
