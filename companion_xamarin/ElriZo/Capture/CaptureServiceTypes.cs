/*
 * The service-side shapes that CaptureService and CaptureDeviceService hand to the shared code:
 * properties, device info, events, decoded data, data sources, the event args of MainCaptureEvent,
 * the result of WaitForCaptureEventAsync and the result of a Get/Set property call.
 */
namespace ElriZo.Capture
{
    /// <summary>
    /// This is the property shape a Get/Set call carries. Version is its only read-only member; App
    /// reads it from the result of a CapturePropertyIds.Version query.
    /// </summary>
    public abstract class ICapturePropertyService
    {
        public abstract int ID { get; set; }
        public abstract byte Type { get; set; }
        public abstract byte Byte { get; set; }
        public abstract int Ulong { get; set; }
        public abstract string String { get; set; }
        public abstract byte[] Array { get; set; }
        public abstract ICaptureDataSourceService DataSource { get; set; }
        public abstract ICaptureVersionService Version { get; }
        public abstract object Context { get; set; }
    }

    /// <summary>
    /// App copies Name, Type and Guid from this into the arrival and removal messages, and Name
    /// into the decoded-data message.
    /// </summary>
    public abstract class ICaptureDeviceInfoService
    {
        public abstract string Guid { get; }
        public abstract string Name { get; }
        public abstract int Type { get; }
    }

    /// <summary>
    /// This is a read-only view of one capture event, with one accessor for each kind of payload
    /// and the info of the device it concerns.
    /// </summary>
    public abstract class ICaptureEventService
    {
        public abstract int EventID { get; }
        public abstract int DataType { get; }
        public abstract byte DataByte { get; }
        public abstract long DataLong { get; }
        public abstract byte[] DataArray { get; }
        public abstract string DataString { get; }
        public abstract ICaptureDecodedDataService DataDecodedData { get; }
        public abstract ICaptureDeviceInfoService DeviceInfo { get; }
    }

    /// <summary>
    /// This holds the decoded bytes together with the ID and name of the data source that produced
    /// them.
    /// </summary>
    public abstract class ICaptureDecodedDataService
    {
        public abstract byte[] Data { get; }
        public abstract int DataSourceID { get; }
        public abstract string DataSourceName { get; }
    }

    /// <summary>
    /// Every member except Name is settable, so a caller can fill in a data source before passing
    /// it in a property.
    /// </summary>
    public abstract class ICaptureDataSourceService
    {
        public abstract int ID { get; set; }
        public abstract int Flags { get; set; }
        public abstract int Param { get; set; }
        public abstract string Name { get; }
        public abstract int Status { get; set; }
    }

    /// <summary>
    /// These public fields carry the device and the event from MainCaptureEvent to its handlers.
    /// </summary>
    public class CaptureEventServiceArgs : System.EventArgs
    {
        public ICaptureDeviceService captureDevice;
        public ICaptureEventService captureEvent;
    }

    /// <summary>
    /// This bundles the numeric code and the message of a wait with the event and the device it
    /// returned.
    /// </summary>
    public class WaitResultService
    {
        public ICaptureDeviceService captureDevice;
        public long code;
        public string message;
        public ICaptureEventService captureEvent;
    }

    public class PropertyResultService : IPropertyResultService
    {
        public long Result { get; set; }
        public string Message { get; set; }
        /// <summary>
        /// App reads Version from this through a null-conditional, so a result with no property
        /// leaves the capture version unset.
        /// </summary>
        public ICapturePropertyService Property { get; set; }

        // Negative codes are errors; zero and positive codes are success or in progress.
        public bool IsSuccessful() => Result >= 0;
    }
}
