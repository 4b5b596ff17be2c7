/*
 * Static facade over the platform IBluetoothState service, resolved through DependencyService on
 * each call, plus a text check for Bluetooth addresses.
 */
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace companion_xamarin.Helpers
{
    public static class BTHelper
    {

        public static bool IsBluetoothOn()
        {
            return DependencyService.Get<IBluetoothState>().IsBluetoothOn();
        }

        public static bool IsBluetoothOff()
        {
            return DependencyService.Get<IBluetoothState>().IsBluetoothOff();
        }

        public static bool TurnBluetoothOn()
        {
            return DependencyService.Get<IBluetoothState>().TurnBluetoothOn();
        }

        public static bool TurnBluetoothOff()
        {
            return DependencyService.Get<IBluetoothState>().TurnBluetoothOff();
        }

        public static bool IsBlueToothAddressTextValid(string bluetoothAddress)
        {
            // Accepts exactly twelve hex digits with no separators: 0005A1B2C3D4 passes, while
            // 00:05:A1:B2:C3:D4 and an eleven-digit string fail. A null argument makes
            // Regex.IsMatch throw.
            return Regex.IsMatch(bluetoothAddress, @"\A\b[0-9a-fA-F]{12}\b\Z");
        }

        public static void AddChangeLocalBdAddr()
        {
            DependencyService.Get<IBluetoothState>().AddChangeLocalBdAddr();
        }
    }

}
