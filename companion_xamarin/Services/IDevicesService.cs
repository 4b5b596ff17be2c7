/*
 * Contract for device data: fetch a Device from the web, store, read and remove Devices in the
 * local database by address, list all devices, and query upgradability.
 */
using companion_xamarin.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace companion_xamarin.Services
{
    public interface IDevicesService
    {
        Task<Device> GetDeviceWebResourceAsync(GetDeviceRequest request);
        Device StoreDeviceInDatabase(Device device);
        Task<List<Device>> GetAllDevicesAsync();
        Device GetDeviceFromDatabase(string bAddr);
        bool RemoveDeviceFromDatabase(Device device);
        Task<UpgradabilityResponse> GetDeviceUpgradabilityStatusAsync(GetDeviceUpgradability request);
    }
}
