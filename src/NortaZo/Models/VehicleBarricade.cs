/*
 * Snapshot of one barricade planted on a vehicle, filled from the game's barricade data on save
 * and used to plant it again on respawn. Position is kept as three floats and rotation as three
 * bytes. BinaryFormatter serializes fields, including property backing fields, so both id and the
 * properties persist.
 */
using System;

namespace NortaZo.Models
{
    [Serializable]
    public class VehicleBarricade
    {
        public ushort id;
        public ulong owner { get; set; }
        public ulong group { get; set; }
        public ushort health { get; set; }
        public byte[] state { get; set; }
        public float x { get; set; }
        public float y { get; set; }
        public float z { get; set; }
        public byte angleX { get; set; }
        public byte angleY { get; set; }
        public byte angleZ { get; set; }
        public uint objectActiveDay { get; set; }
    }
}
