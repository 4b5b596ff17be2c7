/*
 * Exposes scanner records to the app by handing lookups, reads, writes and removals to the
 * master-access service. It also reads the shared master-list key and the per-device Connected
 * keys directly from preferences. Null arguments to Create and Delete throw, while Get returns
 * null for an address that is not listed.
 */
using System;
using System.Collections.Generic;

using companion_xamarin.Models;

namespace companion_xamarin.Services
{
   public class ScannerStorage : IScannerStorage
   {
      private static readonly string MASTER_LIST = "ScannerDBMasterList";

      public ScannerStorage(IXamarinEssentials essentials, IMasterAccess masterAccess)
      {
         _essentials = essentials;
         _masterAccess = masterAccess;
      }

      public Device Get(string bAddr)
      {
         // See if there's a record of this mac address (bd addr)...
         if (_masterAccess.FindInstance(bAddr))
         {
            // Found it.  Now read the stored fields into a temporary device...
            var device = _masterAccess.ReadInstance(bAddr);
            if (device != null)
               return device;
         }

         // No record of this mac address...
         return null;
      }

      public bool GetConnectionState(string bAddr)
      {
         // Both the list check and the Connected key use the upper-cased address, as the fields
         // are stored.
         return _masterAccess.FindInstance(bAddr) && _essentials.PreferencesGet(bAddr.ToUpper() + ".Connected", false);
      }

      public List<Device> GetAll()
      {
         var deviceList = new List<Device>();

         // Get string of paired devices.  The format is bdAddrs delimited by semicolons, e.g.
         //    001122AABBCC;998877DDEEFF;
         var masterListString = _essentials.PreferencesGet(MASTER_LIST, string.Empty);

         // Empty tokens, such as the one after the final ';', are skipped, so an empty master list
         // yields an empty result.
         var tokens = masterListString.Split(';');
         foreach (var token in tokens)
            if (token != "")
               deviceList.Add(_masterAccess.ReadInstance(token));

         return deviceList;
      }

      public Device Create(Device source)
      {
         if (source != null)
            return _masterAccess.WriteInstance(source);
         else
            throw new NullReferenceException("Error: source is referencing null");
      }

      public bool Delete(string bAddr)
      {
         if (bAddr != null)
            return _masterAccess.RemoveInstance(bAddr);
         else
            throw new NullReferenceException("Error: Null reference parameter bAddr");
      }

      private readonly IXamarinEssentials _essentials;
      private readonly IMasterAccess _masterAccess;
   }
}
