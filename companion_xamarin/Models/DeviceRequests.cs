/*
 * Requests and response of the devices web service.
 */
using System.Threading;

namespace companion_xamarin.Models
{
    /// <summary>
    /// DevicesService escapes the address into the request URL, and the token cancels that GET.
    /// </summary>
    public class GetDeviceRequest
    {
        public string BluetoothAddress { get; set; }
        public CancellationToken CancellationToken { get; set; }
    }

    /// <summary>
    /// Either field may be null; DevicesService sends an empty string in its place.
    /// </summary>
    public class GetDeviceUpgradability
    {
        public string SerialNumber { get; set; }
        public string Sku { get; set; }
    }

    public class UpgradabilityResponse
    {
        /// <summary>
        /// This is filled from the JSON key of the same name. If the key is missing, the value
        /// stays false.
        /// </summary>
        public bool UpgradeEligible { get; set; }
    }
}
