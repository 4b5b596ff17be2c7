using System;

namespace ElriZo.Capture
{
    /// <summary>
    /// Interface detailing the operation for the result of the Set/Get property functions
    /// </summary>
    public interface IPropertyResultService
    {
        /// <summary>
        /// If the Result value is equal to SKTCAPTURE_S_DEVICE_CONNECTED, it means that
        /// the device is connected to the library. In that case the Property Value contains
        /// a non null device information object.
        /// If the Result value is less than 0, it means that the function has returned an error
        /// which is described in the CaptureErrors.cs file.
        /// In this case the client should ignore the content of the Value and make sure
        /// the handling of negative error code are properly planned and taken into account.
        /// if the Result value is positive, it means that the setting was sent to the device
        /// but is still in progress.
        /// As explained in the documentation if a set property is still in progress when the
        /// next call is made, the Set call will return SKTCAPTURE_W_TRY_AGAIN.
        /// If that is the case, the application should call WaitForCaptureEvent to get the notification.
        /// </summary>
        long Result { get; set; }

        /// <summary>
        /// String containing an additional description of the Result value, this string is
        /// described in the CaptureErrors.cs files, if the result is a negative value (error) 
        /// is #defined as a *_USR for version 3.2 and higher. If the client wants to make use of
        /// that string it will be showed in the error user manual to be added to the client UI.
        /// </summary>
        string Message { get; set; }

        /// <summary>
        /// CaptureProperty object containing a value corresponding to the property used in a Set
        /// or a Get call.
        /// </summary>
        ICapturePropertyService Property { get; set; }

        /// <summary>
        /// Determines whether this instance is successful.
        /// </summary>
        /// <returns><c>true</c> if this instance is successful; otherwise, <c>false</c>.</returns>
        bool IsSuccessful();
    }
}
