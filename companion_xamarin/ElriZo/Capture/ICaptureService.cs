using System;
using System.Threading;
using System.Threading.Tasks;

namespace ElriZo.Capture
{
    /// <summary>
    /// Interface describing the operations of a base capture service implementation.
    /// The Open/Close are not symmetral, Open is on the ICaptureService while Close
    /// is in the ICaptureDeviceService. The reason is due to the way the Capture library operates
    /// a connection is established when the Open is called, but no operation can be done with the library
    /// until an onDeviceArrival notification is returned, the function onDeviceArrivalAsync() from
    /// ICaptureDeviceService is then called to query the device guid from the library and complete
    /// the connection, then the Close function can be called, the library then send an onDeviceRemoval notification
    /// to signal the library is not connected to any devices.
    /// </summary>
    public interface ICaptureService
    {
        /// <summary>
        /// Gets or sets a value indicating whether the web socket should not be used.
        /// </summary>
        /// <value><c>true</c> if the web socket is not used; otherwise, <c>false</c>.</value>
        bool DoNotUseWebSocket { get; set; }

        /// <summary>
        /// Open opens a connection to the Capture service, it must be called before 
        /// any other call to make sure to be connected to the Cpature service.
        /// </summary>
        /// <returns>
        /// 1. SKTCAPTURE_S_OK if succesful
        /// 2. SKTCAPTURE_E_OFFLINE if the capture service is not installed or cannot be connected
        /// 3. SKTCAPTURE_E_ALREADYOPEN if Open was called twice with no Close
        /// </returns>
        Task<long> OpenAsync(string strAppInfoOrDeviceGuid, CancellationToken cancellationToken = default);

        /// <summary>
        /// Close closes the connection to the Capture service.
        /// </summary>
        /// <returns>
        /// 1. SKTCAPTURE_S_OK if successful
        /// 2. SKTCAPTURE_E_NOTOPENED of the Open function was not called
        /// </returns>
        Task<long> CloseAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// Set the given property in the capture service and return a result describing the
        /// result of this operation and/or an optional message which can be used for UI display
        /// or UI notification.
        /// This function is realtively platform agnostic, in that the clients that don't host the
        /// capture service must make a remote call to the host service. In this case that remote
        /// will always return a PropertyResult with a Result and Message, but the Property
        /// will not be updated proactively inside the service.
        /// Instead it will be updated after the OnPropertyXXXXX response is received and WaitForCaptureEvent
        /// has completed.
        /// </summary>
        /// <param name="captureProperty">Property to set</param>
        /// <returns>CaptureProperty containing a Result and Message</returns>
        Task<IPropertyResultService> SetPropertyAsync(ICapturePropertyService captureProperty, CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets the given property from the capture service and return a result describing the
        /// result of this operation and/or an optional message which can be used for UI display
        /// or UI notification as well as the requested property.
        /// This function is not platform agnostic in that the clients that don't host the
        /// capture service must make a remote call to the host service, which will differ
        /// depending on if this library is hosted okn the desktop O/S or on a mobile platform.
        /// </summary>
        /// <param name="captureProperty">Property to get</param>
        /// <returns>Value of the property or an exception if not available or if an in-error condition is discovered.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Design", "CA1031:Do not catch general exception types", Justification = "<Pending>")]
        Task<IPropertyResultService> GetPropertyAsync(ICapturePropertyService captureProperty, CancellationToken cancellationToken = default);

        /// <summary>
        /// WaitForCaptureEvent waits for events from the library, notifications are sent regarding
        /// the state of the property setting process as well as the state of background settings commands.
        /// In this way, the a remote client can receive unsolicited events (which are documented on the individual property page
        /// that lists the events.
        /// </summary>
        /// <param name="ulTimeout">Time in milliseconds to wait for notifications or events</param>
        /// <returns>
        /// Returns an object with a result indicating if an event has arrived and an belongs
        /// to a PropertyAlert associated with a device that is open. And if the event occurred, output
        /// event and CaptureHandle 
        /// </returns>
        Task<WaitResultService> WaitForCaptureEventAsync(int ulTimeout, CancellationToken cancellationToken = default);

        /// <summary>
        /// When events are received from the library, these events are sent to the client
        /// using this event in C# client environments that are capable of using the C# event.
        /// </summary>
        event EventHandler<CaptureEventServiceArgs> MainCaptureEvent;
    }
}
