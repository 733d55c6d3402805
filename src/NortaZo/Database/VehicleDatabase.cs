/*
 * Keeps an in-memory list of Account entries, each pairing a Steam ID with one saved vehicle, and
 * writes the whole list to Vehicles.json through DataStorage after every change. Reload must run
 * before any lookup, because Data stays null until then; Main calls it right after construction. A
 * player can own several entries, one per vehicle ID, and lookups filter by owner first and then
 * by vehicleId.
 */
using NortaZo.DataStorage;
using NortaZo.Models;
using Rocket.Core.Logging;
using Steamworks;
using System;
using System.Collections.Generic;
using System.Linq;
using VehiclesSandbox;

namespace NortaZo.Database
{
    public class VehicleDatabase
    {
        private List<Account> Data;
        private DataStorage<List<Account>> VehicleStorage { get; set; }

        public VehicleDatabase()
        {
            // CreateDirectory has no effect when the folder already exists, so this runs
            // harmlessly on every load.
            System.IO.Directory.CreateDirectory(Environment.CurrentDirectory + "/Plugins/VehiclesSandbox/Database");

            VehicleStorage = new DataStorage<List<Account>>(Main.Instance.Directory + "/Database", "Vehicles.json");
            Logger.Log($"Conexion a la base de datos... OK", ConsoleColor.White);
        }

        public void Reload()
        {
            // A missing file gives null, which is replaced by an empty list and written out so the
            // file exists on the next start.
            Data = VehicleStorage.Read();
            if (Data == null)
            {
                Data = new List<Account>();
                VehicleStorage.Save(Data);
            }
        }

        /// <summary>
        /// FindAll returns a new list, so changes to the result do not touch Data; the add and
        /// remove methods change Data directly.
        /// </summary>
        public List<Account> GetVehicles(CSteamID cSteamID) => Data.FindAll(x => x.Id == cSteamID);
        public void RemoveVehicle(CSteamID cSteamID, ushort id)
        {
            var myVehicles = GetVehicles(cSteamID);
            // Find returns null when the player has no entry with that ID; Remove then removes
            // nothing, but the file is still rewritten.
            var vehicle = myVehicles.Find(x => x.Vehicle.vehicleId == id);

            Data.Remove(vehicle);
            VehicleStorage.Save(Data);
        }

        public Account GetVehicle(CSteamID cSteamID, ushort id)
        {
            var myVehicles = GetVehicles(cSteamID);
            var vehicle = myVehicles.Find(x => x.Vehicle.vehicleId == id);

            return vehicle;
        }

        public void AddVehicle(CSteamID cSteamID, VehicleModel vehicle)
        {
            try
            {
                // This is an update-or-insert. An existing entry for this owner and vehicle ID
                // gets its model replaced; otherwise the deliberate throw moves control to the
                // catch, which appends a new Account and saves.
                var account = GetVehicle(cSteamID, vehicle.vehicleId);
                if (account == null)
                    throw new Exception();

                account.Vehicle = vehicle;
                VehicleStorage.Save(Data);
            }
            catch
            {
                var newAccount = new Account
                {
                    Id = cSteamID,
                    Vehicle = vehicle
                };

                Data.Add(newAccount);
                VehicleStorage.Save(Data);
            }
        }
    }
}
