/*
 * Contract for finding, writing, reading and removing a stored Device keyed by Bluetooth address.
 */
using companion_xamarin.Models;

namespace companion_xamarin.Services
{
    public interface IMasterAccess
    {
        bool FindInstance(string bluetoothAddress);
        Device WriteInstance(Device source);
        Device ReadInstance(string bluetoothAddress);
        bool RemoveInstance(string bluetoothAddress);
    }
}
