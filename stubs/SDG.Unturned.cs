// Stand-in for the game server's SDG.Unturned API, which is not to be had here: registered assets, players,
// vehicles, the barricades planted on them and item grids as plain objects and lists, with no physics or network.
using Steamworks;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SDG.Unturned
{
    public enum EAssetType { ITEM, VEHICLE }

    public enum EItemRarity { COMMON, UNCOMMON, RARE, EPIC, LEGENDARY, MYTHICAL }

    public class Asset
    {
        public ushort id;
    }

    public class VehicleAsset : Asset
    {
        public string vehicleName;
        public float speedMin, speedMax;
        public EItemRarity rarity;
        public ushort health, fuel, battery;
        public int turrets;
    }

    public class ItemBarricadeAsset : Asset
    {
        public ushort health;
    }

    public class ItemStorageAsset : ItemBarricadeAsset { }

    public static class Assets
    {
        public static readonly List<Asset> registered = new List<Asset>();

        public static Asset[] find(EAssetType type) => registered.Where(a => a is VehicleAsset == (type == EAssetType.VEHICLE)).ToArray();
    }

    public class Player : MonoBehaviour
    {
        public CSteamID steamID;
        public readonly PlayerLook look = new PlayerLook();
    }

    public class PlayerLook
    {
        public readonly Transform aim = new GameObject().transform;
    }

    public class Item
    {
        public ushort id;
        public byte amount, quality;
        public byte[] state;

        public Item(ushort id, byte amount, byte quality, byte[] state) { this.id = id; this.amount = amount; this.quality = quality; this.state = state; }

        public byte durability => quality;
        public byte[] metadata => state;
    }

    public class ItemJar
    {
        public Item item;
        public byte x, y, rot;
    }

    public class Items
    {
        public readonly List<ItemJar> items = new List<ItemJar>();

        public void loadItem(byte x, byte y, byte rot, Item item) => items.Add(new ItemJar { x = x, y = y, rot = rot, item = item });
        public void clear() => items.Clear();
    }

    public class Interactable : MonoBehaviour { }

    public class InteractableStorage : Interactable
    {
        public readonly Items items = new Items();
    }

    public class Passenger
    {
        public byte[] state = new byte[0];
    }

    public class InteractableVehicle : Interactable
    {
        public ushort id, health, fuel, batteryCharge;
        public VehicleAsset asset;
        public byte tireAliveMask;
        public bool isExploded, isDead, isLocked;
        public CSteamID lockedOwner;
        public uint instanceID;
        public readonly Items trunkItems = new Items();
        public Passenger[] turrets;
    }

    public static class VehicleManager
    {
        public static readonly List<InteractableVehicle> vehicles = new List<InteractableVehicle>();
        private static uint lastInstanceID;

        public static InteractableVehicle spawnLockedVehicleForPlayerV2(ushort id, Vector3 point, Quaternion angle, Player player)
        {
            if (!(Assets.find(EAssetType.VEHICLE).FirstOrDefault(a => a.id == id) is VehicleAsset asset))
                return null;

            var vehicle = new GameObject().AddComponent<InteractableVehicle>();
            vehicle.transform.position = point;
            vehicle.transform.rotation = angle;
            vehicle.id = id;
            vehicle.asset = asset;
            vehicle.health = asset.health;
            vehicle.fuel = asset.fuel;
            vehicle.batteryCharge = asset.battery;
            vehicle.tireAliveMask = byte.MaxValue;
            vehicle.lockedOwner = player.steamID;
            vehicle.isLocked = true;
            vehicle.instanceID = ++lastInstanceID;
            vehicle.turrets = Enumerable.Range(0, asset.turrets).Select(_ => new Passenger()).ToArray();
            vehicles.Add(vehicle);
            BarricadeManager.plants[vehicle.transform] = new BarricadeRegion();
            return vehicle;
        }

        public static void askVehicleDestroy(InteractableVehicle vehicle)
        {
            vehicles.Remove(vehicle);
            BarricadeManager.plants.Remove(vehicle.transform);
        }

        public static void getVehiclesInRadius(Vector3 center, float radius, List<InteractableVehicle> result) =>
            result.AddRange(vehicles.Where(v => (v.transform.position - center).magnitude <= radius));

        public static void sendVehicleHealth(InteractableVehicle vehicle, ushort health) => vehicle.health = health;
        public static void sendVehicleFuel(InteractableVehicle vehicle, ushort fuel) => vehicle.fuel = fuel;
        public static void sendVehicleTireAliveMask(InteractableVehicle vehicle, byte mask) => vehicle.tireAliveMask = mask;
        public static void sendVehicleBatteryCharge(InteractableVehicle vehicle, ushort charge) => vehicle.batteryCharge = charge;
    }

    public class Barricade
    {
        public ushort id, health;
        public byte[] state = new byte[0];
        public ItemBarricadeAsset asset;

        public Barricade(ushort id)
        {
            this.id = id;
            asset = Assets.find(EAssetType.ITEM).OfType<ItemBarricadeAsset>().FirstOrDefault(a => a.id == id);
            health = asset?.health ?? 0;
        }
    }

    public class BarricadeData
    {
        public Barricade barricade;
        public Vector3 point;
        public byte angle_x, angle_y, angle_z;
        public ulong owner, group;
        public uint objActiveDate;

        /// <summary>
        /// The instanceID argument is ignored in this stub, whereas the game's BarricadeData stores
        /// it.
        /// </summary>
        public BarricadeData(Barricade barricade, Vector3 point, byte angle_x, byte angle_y, byte angle_z, ulong owner, ulong group, uint objActiveDate, uint instanceID)
        {
            this.barricade = barricade;
            this.point = point;
            this.angle_x = angle_x;
            this.angle_y = angle_y;
            this.angle_z = angle_z;
            this.owner = owner;
            this.group = group;
            this.objActiveDate = objActiveDate;
        }
    }

    public class BarricadeDrop
    {
        public Interactable interactable;
    }

    public class BarricadeRegion
    {
        public readonly List<BarricadeData> barricades = new List<BarricadeData>();
        public readonly List<BarricadeDrop> drops = new List<BarricadeDrop>();
    }

    public static class BarricadeManager
    {
        internal static readonly Dictionary<Transform, BarricadeRegion> plants = new Dictionary<Transform, BarricadeRegion>();

        public static bool tryGetPlant(Transform root, out byte x, out byte y, out ushort plant, out BarricadeRegion region)
        {
            x = y = byte.MaxValue;
            plant = (ushort)VehicleManager.vehicles.FindIndex(v => v.transform == root);
            return plants.TryGetValue(root, out region);
        }

        public static Transform dropPlantedBarricade(Transform parent, Barricade barricade, Vector3 point, Quaternion rotation, ulong owner, ulong group)
        {
            if (!plants.TryGetValue(parent, out var region))
                return null;

            var angles = rotation.eulerAngles;
            var instance = new GameObject();
            instance.transform.parent = parent;
            instance.transform.localPosition = point;
            region.barricades.Add(new BarricadeData(barricade, point, MeasurementTool.angleToByte(angles.x), MeasurementTool.angleToByte(angles.y),
                MeasurementTool.angleToByte(angles.z), owner, group, (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds(), 0));
            region.drops.Add(new BarricadeDrop { interactable = (Interactable)instance.AddComponent(barricade.asset is ItemStorageAsset ? typeof(InteractableStorage) : typeof(Interactable)) });
            return instance.transform;
        }
    }

    public static class MeasurementTool
    {
        public static float byteToAngle(byte angle) => angle * 2f;
        public static byte angleToByte(float angle) => (byte)(angle / 2f);
    }

    public static class RayMasks
    {
        public const int VEHICLE = 67108864;
    }
}
