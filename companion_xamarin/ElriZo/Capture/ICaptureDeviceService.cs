using System;
using System.Threading;
using System.Threading.Tasks;

namespace ElriZo.Capture
{
    /// <summary>
    /// Interface dscribing the operation for a capture service
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Maintainability", "CA1715:Identifiers should have correct prefix", Justification = "Renaming it to IDeviceService would be confusing in between DeviceService and ICaptureDeviceService.")]
    public interface ICaptureDeviceService
    {
        /// <summary>
        /// Sets capture service.
        /// </summary>
        /// <param name="capture">The capture.</param>
        void SetCaptureService(ICaptureService capture);

        /// <summary>
        /// Guid of the device
        /// </summary>
        string Guid { get; }

        /// <summary>
        /// Gets or sets the device information.
        /// </summary>
        ICaptureDeviceInfoService DeviceInfo { get; set; }

        /// <summary>
        /// Open the communication with the device
        /// </summary>
        /// <returns>
        /// 1. SKTCAPTURE_S_OK if successful
        /// 2. SKTCAPTURE_E_INVALIDDEVICE if the device is not a 'good' device
        /// 3. SKTCAPTURE_E_OFFLINE the communication is off line
        /// 4. SKTCAPTURE_E_NOTINITIALIZED if the device has not send yet the device type notification or it is not known
        /// 5. SKTCAPTURE_E_ALREADYOPEN if Open() was already called
        /// If the error is SKTCAPTURE_E_OFFLINE, it means that there is no path to connect to the device.
        /// For USB/Bluetooth == not physically connected or paired
        /// For WiFi == no known local wifi IP address or remote IP address
        /// </returns>
        Task<long> OpenAsync(string strAppInfoOrDeviceGuid, CancellationToken cancellationToken = default);

        /// <summary>
        /// Close the device and session(not need to call CaptureOpen() again)
        /// </summary>
        /// <returns>
        /// 1. SKTCAPTURE_S_OK if successful
        /// 2. SKTCAPTURE_E_NOTOPENED if Open() was not called
        /// </returns>
        Task<long> CloseAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// Sets the device property value and optionally have the device to persist that property value.
        /// The client must have called Open() once before this method.
        /// </summary>
        /// <param name="captureProperty">An CaptureProperty object that send the GUID of the property to set, the value to set and of the property should be persisted during a power cycle. To access the value set, client should use Property.Value</param>
        /// <returns>Status of the SetProperty call made.</returns>
        Task<IPropertyResultService> SetPropertyAsync(ICapturePropertyService captureProperty, CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets the device property value.
        /// The client must have called Open() once before this method.
        /// </summary>
        /// <param name="captureProperty">An CaptureProperty object that send the GUID of the property to retrieve.</param>
        /// <returns>CaptureProperty object received from the device.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Design", "CA1031:Do not catch general exception types", Justification = "<Pending>")]
        Task<IPropertyResultService> GetPropertyAsync(ICapturePropertyService captureProperty, CancellationToken cancellationToken = default);
    }
}
