/*
 * Extension lookup that finds one Device in an ObservableCollection<DeviceBase> by BdAddr. The
 * comparison ignores case and skips items that are not a Device or have no BdAddr. A null or empty
 * bdAddr skips the search and returns false. The stored "ScannerDBMasterList" preference is read
 * first and used only in debug output and, on failure, in the exception message.
 */
using companion_xamarin.Models;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Xamarin.Essentials;

namespace companion_xamarin.ExtensionMethods
{
    public static class ListExtensions
    {
        /// <summary>
        /// Finds the single device in the collection with the given Bluetooth address.
        /// </summary>
        /// <param name="bdAddr">Bluetooth address to look for.</param>
        /// <param name="foundDevice">The device found, or null.</param>
        /// <returns>True when a device was found.</returns>
        public static bool FindDeviceByBluetoothAddress(this ObservableCollection<DeviceBase> collection, string bdAddr, out Device foundDevice)
        {
            App.DebugPrint("* FindDeviceByBluetoothAddress(" + bdAddr + ") was called.", "COMPANION2");

            foundDevice = null;

            var masterListStr = Xamarin.Forms.DependencyService.Resolve<Services.IXamarinEssentials>().PreferencesGet("ScannerDBMasterList", string.Empty);

            if (!String.IsNullOrEmpty(bdAddr))
            {
                try
                {
                    // SingleOrDefault throws when two or more Device entries share the address.
                    // Any exception from the search goes to the catch, which builds a dump of the
                    // address sought, the item count, every Device's BdAddr and the master list
                    // string. It then throws that dump as a plain Exception, so the original
                    // exception and its type are not passed on.
                    foundDevice = collection.SingleOrDefault(db =>
                    {
                        var device = db as Device;
                        return device != null && !String.IsNullOrEmpty(device.BdAddr) && device.BdAddr.Equals(bdAddr, StringComparison.OrdinalIgnoreCase);
                    }) as Device;
                }
                catch 
                {
                    // Development code begins

                    StringBuilder sb = new StringBuilder();

                    sb.Append("* Corrupt collection found when searching for: " + bdAddr);
                    sb.Append("\n");
                    sb.Append("*");
                    sb.Append("\n");
                    sb.Append(string.Format("* Item count in collection is {0}", collection.Count));
                    sb.Append("\n");

                    foreach (DeviceBase item in collection)
                    {
                        if (item is Device)
                        {
                            sb.Append("*\n* Item: " + ((Device)item).BdAddr + "\n");
                        }
                    }
                    sb.Append("\n");
                    sb.Append("*");
                    sb.Append("\n");
                    sb.Append("* Master DB string: " + masterListStr);

                    // Development code ends

                    throw new Exception(sb.ToString());
                }
            }

            App.DebugPrint("About to return: " + (foundDevice != null ? "true" : "false"), "COMPANION2");
            App.DebugPrint("Master DB string: " + masterListStr, "COMPANION2");

            return foundDevice != null;
        }
    }
}
