/*
 * IDevicesService over the local scanner storage and the devices web service. The web service
 * answers GET {device_info_url}{address} with the registration JSON that
 * ScannerProperties.ParseJsonToDeviceDetail reads, and GET {upgrade_status_base_url}{serial}?sku=
 * with {"UpgradeEligible": bool}.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using companion_xamarin.Helpers;
using companion_xamarin.Models;
using companion_xamarin.Resources;
using Newtonsoft.Json;

namespace companion_xamarin.Services.Implementations
{
    public class DevicesService : IDevicesService
    {
        /// <summary>
        /// One client is shared by every DevicesService instance and reused for every request.
        /// </summary>
        static readonly HttpClient http = new HttpClient();
        readonly IScannerStorage _storage;

        public DevicesService(IScannerStorage storage)
        {
            _storage = storage;
        }

        public async Task<Device> GetDeviceWebResourceAsync(GetDeviceRequest request)
        {
            // The address is escaped as one path segment. For example, "AA:BB" becomes "AA%3ABB".
            var url = AppResources.ResourceManager.GetString("device_info_url") + Uri.EscapeDataString(request.BluetoothAddress);
            var response = await http.GetAsync(url, request.CancellationToken);
            // A non-success status throws here, so nothing is parsed or returned.
            response.EnsureSuccessStatusCode();
            var detail = ScannerProperties.ParseJsonToDeviceDetail(await response.Content.ReadAsStringAsync());
            // Only calendar dates are compared, so a warranty that ends today still counts as in
            // warranty.
            bool inWarranty = detail.WarrantyEndDate.Date >= DateTime.Now.Date;
            // The result is only built here, not stored; callers decide whether to pass it to
            // StoreDeviceInDatabase. Sku is always empty.
            return new Device
            {
                BdAddr = request.BluetoothAddress,
                SerialNumber = detail.SerialNumber,
                Registered = detail.IsRegistered,
                Description = ScannerProperties.GetFinalScannerDescription(detail.Description),
                Name = ScannerProperties.GetFinalScannerModelName(detail.Description),
                FriendlyName = ScannerProperties.GetQueriedFriendlyName(detail.Description, request.BluetoothAddress),
                AssetSource = ScannerProperties.GetFinalScannerResourceId(detail.Description),
                Type = ScannerProperties.GetShortScannerName(detail.Description),
                WarrantyStatus = detail.WarrantyDescription ?? string.Empty,
                WarrantyType = ScannerProperties.GetFinalWarrantyStatus(detail.WarrantyEndDate),
                WarrantyStatusText = inWarranty ? AppResources.in_warranty : AppResources.out_of_warranty,
                Sku = string.Empty,
            };
        }

        public Device StoreDeviceInDatabase(Device device) => _storage.Create(device);

        /// <summary>
        /// The storage is read synchronously and the list is wrapped in a completed task.
        /// </summary>
        public Task<List<Device>> GetAllDevicesAsync() => Task.FromResult(_storage.GetAll());

        /// <summary>
        /// The address is upper-cased before the lookup, so "aa:bb" looks up "AA:BB". A null
        /// address returns null without touching the storage.
        /// </summary>
        public Device GetDeviceFromDatabase(string bAddr) => bAddr == null ? null : _storage.Get(bAddr.ToUpper());

        public bool RemoveDeviceFromDatabase(Device device) => _storage.Delete(device.BdAddr);

        public async Task<UpgradabilityResponse> GetDeviceUpgradabilityStatusAsync(GetDeviceUpgradability request)
        {
            // A null serial or SKU becomes empty. For example, serial "X1" with no SKU gives
            // "{base}X1?sku=".
            var url = AppResources.upgrade_status_base_url + Uri.EscapeDataString(request.SerialNumber ?? "") + "?sku=" + Uri.EscapeDataString(request.Sku ?? "");
            var response = await http.GetAsync(url);
            response.EnsureSuccessStatusCode();
            // Missing or unknown JSON keys are skipped, and UpgradeEligible keeps its default of
            // false.
            return JsonConvert.DeserializeObject<UpgradabilityResponse>(await response.Content.ReadAsStringAsync());
        }
    }
}
