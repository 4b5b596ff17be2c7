/*
 * Persists scanner records in key-value preferences through the injected essentials wrapper. One
 * master-list string holds each device's upper-cased Bluetooth address followed by ';', and each
 * field is stored under its own key made of the address plus a suffix such as ".SerialNumber".
 * WriteInstance appends to the list and writes the fields, and ReadInstance rebuilds a Device from
 * those keys. RemoveInstance strips the list entry and deletes the keys, and FindInstance tests
 * membership by searching the list string. ReadInstance does not consult the list, so callers
 * check FindInstance first.
 */
using System;

using companion_xamarin.Helpers;
using companion_xamarin.Models;

namespace companion_xamarin.Services
{
   public class MasterAccess : IMasterAccess
   {
      public MasterAccess(IXamarinEssentials essentials)
      {
         _essentials = essentials;
      }

      /// <summary>
      /// Tests membership by a plain substring search of the stored list after upper-casing the
      /// address, and a null address throws from ToUpper.
      /// </summary>
      public bool FindInstance(string bluetoothAddress)
      {
         var masterList = _essentials.PreferencesGet(MASTER_LIST, string.Empty);
         var strBdAddr = bluetoothAddress.ToUpper();

         return masterList.Contains(strBdAddr);
      }

      /// <summary>
      /// Clears the Connected flag of every listed address whose flag is set, leaving flags that
      /// are already false unwritten. The list ends with ';', so the split also yields an empty
      /// last token and the key ".Connected" alone is checked.
      /// </summary>
      public void ClearConnectedFlags()
      {
         var masterListString = _essentials.PreferencesGet(MASTER_LIST, string.Empty);

         var tokens = masterListString.Split(';');
         foreach (var token in tokens)
            if (_essentials.PreferencesGet(token + ".Connected", false))
               _essentials.PreferencesSet(token + ".Connected", false);
      }

      // Returns specified device, or throws exception if bluetoothAddress is null...
      public Device ReadInstance(string bluetoothAddress)
      {
         // Keys are built from the upper-cased address, as WriteInstance stores them. An address
         // with no stored fields yields a Device of defaults (empty strings, false, DateTime(0))
         // rather than null.
         if (bluetoothAddress != null)
         {
            bluetoothAddress = bluetoothAddress.ToUpper();
            // Battery level is not persisted, so every device read here reports 50.
            int batteryLevel = 50;

            var device = new Device
            { Id = _essentials.PreferencesGet(bluetoothAddress + ".Id", 0),
              BdAddr = _essentials.PreferencesGet(bluetoothAddress + ".BdAddr", string.Empty),
              SerialNumber = _essentials.PreferencesGet(bluetoothAddress + ".SerialNumber", string.Empty),
              Name = _essentials.PreferencesGet(bluetoothAddress + ".ProductName", string.Empty),
              FriendlyName = _essentials.PreferencesGet(bluetoothAddress + ".FriendlyName", string.Empty),
              Description = _essentials.PreferencesGet(bluetoothAddress + ".ProductDescription", string.Empty),
              AssetSource = _essentials.PreferencesGet(bluetoothAddress + ".AssetSource", string.Empty),
              Registered = _essentials.PreferencesGet(bluetoothAddress + ".Registered", false),
              Type = _essentials.PreferencesGet(bluetoothAddress + ".Type", string.Empty),
              WarrantyStatus = _essentials.PreferencesGet(bluetoothAddress + ".WarrantyStatus", string.Empty),
              WarrantyType = _essentials.PreferencesGet(bluetoothAddress + ".WarrantyType", string.Empty),
              IsUpgradeable = _essentials.PreferencesGet(bluetoothAddress + ".IsUpgradeable", false),
              Sku = _essentials.PreferencesGet(bluetoothAddress + ".Sku", string.Empty),
              Connected = _essentials.PreferencesGet(bluetoothAddress + ".Connected", false),
              LastConnected = _essentials.PreferencesGet(bluetoothAddress + ".LastConnected", new DateTime(0)),
              BatteryLevel = batteryLevel
            };

            return device;
         }
         else
            throw new Exception("Error: The specified bluetooth address is null");
      }

      // This method will only add to the bd addr to the master list if it wasn't there previously,
      // and returns the source device that has been modified...
      public Device WriteInstance(Device source)
      {
         var masterList = _essentials.PreferencesGet(MASTER_LIST, string.Empty);
         // A null BdAddr becomes an empty key prefix instead of throwing.
         var strBdAddr = source.BdAddr?.ToUpper() ?? string.Empty;

         App.DebugPrint("***** In Device.WriteInstance(), called with bdAddr = " + strBdAddr, "COMPANION2");
         App.DebugPrint("***** In Device.WriteInstance(), Master List = " + masterList, "COMPANION2");

         // Example: with list "001122AABBCC;" and address 998877DDEEFF, the list becomes
         // "001122AABBCC;998877DDEEFF;". An address already present leaves the list unchanged, and
         // only its fields are overwritten.
         if (!masterList.Contains(strBdAddr))
         {
            masterList += strBdAddr + ";";
            App.DebugPrint("***** In Device.WriteInstance(), Master List (after add) = " + masterList, "COMPANION2");

            _essentials.PreferencesSet(MASTER_LIST, masterList);
         }
         else
            App.DebugPrint("***** In Device.WriteInstance(), Device already exists, so will update it", "COMPANION2");

         // Connected is not written, so saving a record keeps whatever connection flag is already
         // stored. BdAddr is stored as given, while the key prefix is upper-cased.
         _essentials.PreferencesSet(strBdAddr + ".Id", source.Id);
         _essentials.PreferencesSet(strBdAddr + ".BdAddr", source.BdAddr);
         _essentials.PreferencesSet(strBdAddr + ".SerialNumber", source.SerialNumber);
         _essentials.PreferencesSet(strBdAddr + ".ProductName", source.Name);
         _essentials.PreferencesSet(strBdAddr + ".FriendlyName", source.FriendlyName);
         _essentials.PreferencesSet(strBdAddr + ".ProductDescription", source.Description);
         _essentials.PreferencesSet(strBdAddr + ".Registered", source.Registered);
         _essentials.PreferencesSet(strBdAddr + ".AssetSource", source.AssetSource);
         _essentials.PreferencesSet(strBdAddr + ".Type", source.Type);
         _essentials.PreferencesSet(strBdAddr + ".WarrantyStatus", source.WarrantyStatus);
         _essentials.PreferencesSet(strBdAddr + ".WarrantyType", source.WarrantyType);
         _essentials.PreferencesSet(strBdAddr + ".IsUpgradeable", source.IsUpgradeable);
         _essentials.PreferencesSet(strBdAddr + ".Sku", source.Sku);
         _essentials.PreferencesSet(strBdAddr + ".LastConnected", source.LastConnected);

         // Returns the same instance it was given.
         return source;
      }

      public bool RemoveInstance(string bdAddr)
      {
         var strBtAddr = bdAddr?.ToUpper();

         // A null or invalid address returns false without touching preferences.
         if (BTHelper.IsBlueToothAddressTextValid(strBtAddr))
         {
            var masterList = _essentials.PreferencesGet(MASTER_LIST, string.Empty);
            var i = masterList.IndexOf(strBtAddr, StringComparison.OrdinalIgnoreCase);

            App.DebugPrint("***** In Device.RemoveInstance(), called with bdAddr = " + bdAddr, "COMPANION2");
            App.DebugPrint("***** In Device.RemoveInstance(), Master List = " + masterList, "COMPANION2");
            if (i != -1)
            {
               // Removing the length plus one also drops the entry's trailing ';'. Example:
               // removing 001122AABBCC from "001122AABBCC;998877DDEEFF;" gives i = 0 and len = 13,
               // leaving "998877DDEEFF;".
               var len = strBtAddr.Length + 1;
               masterList = masterList.Remove(i, len);
               App.DebugPrint("***** In Device.RemoveInstance(), Master List (after remove) = " + masterList, "COMPANION2");

               _essentials.PreferencesSet(MASTER_LIST, masterList);
            }
            else
               App.DebugPrint("***** In Device.RemoveInstance(), " + bdAddr + " was not found!", "COMPANION2");

            // Field keys are removed whether or not the address was in the list, and the method
            // returns true in both cases.
            _essentials.PreferencesRemove(strBtAddr + ".Id");
            _essentials.PreferencesRemove(strBtAddr + ".BdAddr");
            _essentials.PreferencesRemove(strBtAddr + ".SerialNumber");
            _essentials.PreferencesRemove(strBtAddr + ".ProductName");
            _essentials.PreferencesRemove(strBtAddr + ".FriendlyName");
            _essentials.PreferencesRemove(strBtAddr + ".ProductDescription");
            _essentials.PreferencesRemove(strBtAddr + ".Registered");
            _essentials.PreferencesRemove(strBtAddr + ".AssetSource");
            _essentials.PreferencesRemove(strBtAddr + ".Type");
            _essentials.PreferencesRemove(strBtAddr + ".WarrantyStatus");
            _essentials.PreferencesRemove(strBtAddr + ".WarrantyType");
            _essentials.PreferencesRemove(strBtAddr + ".IsUpgradeable");
            _essentials.PreferencesRemove(strBtAddr + ".Sku");
            _essentials.PreferencesRemove(strBtAddr + ".LastConnected");
            _essentials.PreferencesRemove(strBtAddr + ".Connected");

            return true;
         }
         else
            return false;
      }

      /// <summary>
      /// Preference key of the semicolon-terminated address list, which ScannerStorage also reads,
      /// so the two must stay identical.
      /// </summary>
      private static readonly string MASTER_LIST = "ScannerDBMasterList";

      private readonly IXamarinEssentials _essentials;
   }
}
