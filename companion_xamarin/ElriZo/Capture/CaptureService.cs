using System;
using System.Threading.Tasks;
using System.Threading;
#if __ANDROID__
using Android.Runtime;
using Android.OS;
using Android.App;
#endif
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;

namespace ElriZo.Capture
{
    /// <summary>
    /// Mutable SDK-side data source. Name is only set through the public field, and it starts as ""
    /// so it is never null by default.
    /// </summary>
    internal class CaptureDataSource : ICaptureDataSource
	{
		public CaptureDataSource()
		{
			_Name = string.Empty;
		}

		public int _ID;
		public int _Flags;
		public int _Status;
		public int _Param;
		public string _Name;
		
		public override int ID
		{
			get { return _ID; }
			set { _ID = value; }
		}

		public override int Flags
		{
			get { return _Flags; }
			set { _Flags = value; }
		}

		public override int Status
		{
			get { return _Status; }
			set { _Status = value; }
		}

		public override int Param
		{
			get { return _Param; }
			set { _Param = value; }
		}

		public override String Name
		{
			get 
			{ 
				return _Name;
			}
		}
	};

	internal class SktDecodedData : ICaptureDecodedData
	{
		public SktDecodedData() {}

		public int _DataSourceID;
		public string _DataSourceName = "";
		public byte[] _Data;

        public override int DataSourceID
        {
            get { return _DataSourceID; }
        }

        public override string DataSourceName
        {
            get { return _DataSourceName; }
        }

        public override byte[] Data
        {
            get { return _Data; }
        }
    }

    /// <summary>
    /// Holds one payload in _Data. The typed getters cast it, so each one is valid only for the
    /// matching DataType.
    /// </summary>
    internal class CaptureEvent : ICaptureEvent
    {
        public CaptureEvent()
        {
            _ID = 0;
            _DataType = 0;
            _DataLong = 0;
            _Data = null;
        }

        public int _ID;
        public int _DataType;
        public byte _DataByte;
        public int _DataLong;
        public Object _Data; 

        public override int EventID
        {
            get { return _ID; }
        }

        public override int DataType
        {
            get { return _DataType; }
        }

        public override byte DataByte
        {
            get { return _DataByte; }
        }

        public override long DataLong
        {
            get { return _DataLong; }
        }

        public override byte[] DataArray
        {
            get { return (byte[])_Data; }
        }

        public override string DataString
        {
            get { return (string)_Data; }
        }

        public override ICaptureDecodedData DataDecodedData
        { 
            get { return (ICaptureDecodedData)_Data; }
        }

        public override ICaptureDeviceInfo DeviceInfo
        {
            get { return (ICaptureDeviceInfo)_Data; }
        }
    }

    /// <summary>
    /// The constructor creates Version and DataSource objects, so PropertyFromService can fill the
    /// existing DataSource in place.
    /// </summary>
    internal class CaptureProperty : ICaptureProperty
    {
		public CaptureProperty()
		{
			_Version = new CaptureVersion();
			_DataSource = new CaptureDataSource();
			_Context = null;
		}

		public int _ID;
		public byte _Type;
		public byte _Byte;
		public int _Ulong;
		public byte[] _Array;
		public string _String;
		public CaptureVersion _Version;
		public CaptureDataSource _DataSource;
		public Object _Context;

		public override int ID
		{
			get { return _ID; }
			set { _ID = value; }
		}

		public override byte Type
		{
			set { _Type = value; }
			get { return _Type; }
		}

		public override byte Byte
		{
			set { _Byte = value; }
			get { return _Byte; }
		}

		public override int Ulong
		{
			set { _Ulong = value; }
			get{ return _Ulong; } 
		}

		public override byte[] Array
		{
			set { _Array = value; }
			get { return _Array; }
		}

		public override string String
		{
			set { _String = value; }
			get { return _String; }
		}

		public override ICaptureVersion Version
		{
			get { return _Version; }
		}

		public override ICaptureDataSource DataSource
		{
			// The cast throws InvalidCastException for any other ICaptureDataSource
			// implementation.
			set { _DataSource = (CaptureDataSource)value; }
            get { return _DataSource; }
		}

		public override Object Context
		{
			set { _Context = value; }
			get { return _Context; }
		}
    }

    internal class CaptureVersion : ICaptureVersion
    {
        public int _dwMajor;
        public int _dwMiddle;
        public int _dwMinor;
        public int _dwBuild;
        public short _wMonth;
        public short _wDay;
        public short _wYear;
        public short _wHour;
        public short _wMinute;

        public CaptureVersion()
        {
            _dwMajor = 0;
            _dwMiddle = 0;
            _dwMinor = 0;
            _dwBuild = 0;
            _wMonth = 0;
            _wDay = 0;
            _wYear = 0;
            _wHour = 0;
            _wMinute = 0;
        }

        public int dwMajor { get { return _dwMajor; } }
        public int dwMiddle { get { return _dwMiddle; } }
        public int dwMinor { get { return _dwMinor; } }
        public int dwBuild { get { return _dwBuild; } }
        public short wMonth { get { return _wMonth; } }
        public short wDay { get { return _wDay; } }
        public short wYear { get { return _wYear; } }
        public short wHour { get { return _wHour; } }
        public short wMinute { get { return _wMinute; } }
    }

    public static class Helper
    {

        /// @brief Retrieve the property id from the property
        ///   @param id property id
        public static int RETRIEVEID(long propId)
        {
            // Only the low 8 bits are kept, so the property id range is 0..255 within its group.
            return (int)(propId & 0xFF);
        }


        /// @brief Retrieve a set type from the property
        ///   @param id property id
        public static int RETRIEVESETTYPE(long propId)
        {
            // Set type is the 4-bit field at bits 16..19. For 0x00410203 it is 0x1.
            return (int)((propId >> Shift.SETTYPE) & 0xF);
        }

        /// @brief Retrieve a get type from the property
        ///   @param id property id
        public static int RETRIEVEGETTYPE(long propId)
        {
            // Get type is the 4-bit field at bits 20..23. For 0x00410203 it is 0x4.
            return (int)((propId >> Shift.GETTYPE) & 0xF);
        }

        /// @brief Retrieve a group id from the property
        ///   @param id property id
        public static int RETRIEVEGROUPID(long propId)
        {
            // The group id sits in bits 8..11 of the packed property id. Example: 0x00410203 gives
            // group 0x02 and property id 0x03 from RETRIEVEID.
            return (int)((propId & (0xF << Shift.GROUPID)) >> Shift.GROUPID);
        }

        public static int ISCAPTURE(long propId)
        {
            // Nothing is masked here, so only bit 31 should be set above bit 30 for a 0/1 result.
            // A negative long input gives a large or negative value after the shift and int cast,
            // not just 1.
            return (int)(propId >> Shift.CAPTURE);
        }

        public static int DATACONFIRMATION(int reserved, int rumble, int beep, int led)
        {
            // Packs four 2-bit fields: led in bits 0..1, beep in 2..3, rumble in 4..5, reserved
            // from bit 6. Inputs are not masked, so a value above 3 spills into the next field.
            // Example: rumble 1, beep 2, led 3 gives 0x10 | 0x08 | 0x03 = 0x1B.
            return (reserved << 6) | (rumble << 4) | (beep << 2) | (led);
        }

        public static int DATACONFIRMATION_LED(long dataConfirmation)
        {
            // Inverse of the led field of DATACONFIRMATION. For 0x1B the result is 3.
            return (int)(dataConfirmation & 0x03);
        }

        public static int DATACONFIRMATION_BEEP(long dataConfirmation)
        {
            // For 0x1B the result is 2.
            return (int)((dataConfirmation >> 2) & 0x03);
        }

        public static int DATACONFIRMATION_RUMBLE(long dataConfirmation)
        {
            // For 0x1B the result is 1. The reserved bits from 6 up are not read by any helper
            // here.
            return (int)((dataConfirmation >> 4) & 0x03);
        }

        public static bool BUTTON_ISLEFTPRESSED(int buttonsStatus)
        {
            // Button status bits: left 0x01, right 0x02, middle 0x04, power 0x08, ring detached
            // 0x10. The BUTTON_*PRESSED builders produce the same positions from a 0/1 flag.
            return (buttonsStatus & 0x01) == 0x01;
        }

        public static bool BUTTON_ISRIGHTPRESSED(int buttonsStatus)
        {
            return (buttonsStatus & 0x02) == 0x02;
        }

        public static bool BUTTON_ISMIDDLEPRESSED(int buttonsStatus)
        {
            return (buttonsStatus & 0x04) == 0x04;
        }

        public static bool BUTTON_ISPOWERPRESSED(int buttonsStatus)
        {
            return (buttonsStatus & 0x08) == 0x08;
        }

        public static bool BUTTON_ISRINGDETACHED(int buttonsStatus)
        {
            return (buttonsStatus & 0x10) == 0x10;
        }

        public static int BUTTON_LEFTPRESSED(int pressed)
        {
            return (pressed & 0x01);
        }

        public static int BUTTON_RIGHTPRESSED(int pressed)
        {
            // The pressed flag should be 0 or 1. Only its lowest bit reaches bit 1 after the shift
            // and mask.
            return ((pressed << 1) & 0x02);
        }

        public static int BUTTON_MIDDLEPRESSED(int pressed)
        {
            return ((pressed << 2) & 0x04);
        }

        public static int BUTTON_POWERPRESSED(int pressed)
        {
            return ((pressed << 3) & 0x08);
        }

        public static int BUTTON_RINGDETACHED(int detached)
        {
            return ((detached << 4) & 0x10);
        }

        public static int POWER_GETSTATE(long powerStatus)
        {
            return (int)(powerStatus & 0xFF);
        }

        public static int BATTERY_GETMINLEVEL(long powerStatus)
        {
            // Power status layout: state in bits 0..7, current level in 8..15, min level in
            // 16..23, max level in 24..31. Example: 0x64000A01 gives min 0x00, current 0x0A, state
            // 0x01.
            return (int)((powerStatus >> 16) & 0xFF);
        }

        public static int BATTERY_GETMAXLEVEL(long powerStatus)
        {
            // No mask is applied, so every bit above 24 lands in the result. For 0x64000A01 this
            // gives 0x64.
            return (int)(powerStatus >> 24);
        }

        public static int BATTERY_GETCURLEVEL(long powerStatus)
        {
            return (int)((powerStatus >> 8) & 0xFF);
        }

        public static int POWER_SETSTATE(int powerStatus)
        {
            return (powerStatus & 0xFF);
        }

        public static int BATTERY_SETMINLEVEL(int batteryLevel)
        {
            return ((batteryLevel & 0xFF) << 16);
        }

        public static int BATTERY_SETMAXLEVEL(int batteryLevel)
        {
            // A level of 0x80 or above sets bit 31, which makes the int result negative. Combine
            // the setter results with OR to build a full power status.
            return ((batteryLevel & 0xFF) << 24);
        }

        public static int BATTERY_SETCURLEVEL(int batteryLevel)
        {
            return ((batteryLevel & 0xFF) << 8);
        }

        internal static class Shift
        {
            public const int CAPTURE = 31;	///<capture device bit position
            public const int GETTYPE = 20;	///< get type bit position
            public const int SETTYPE = 16;	///< set type bit position
            public const int GROUPID = 8;		///< Group ID bit position
            public const int PROPID = 0;		///< Property ID bit position
        };
    }

    /// <summary>
    /// this object encapsulates the ICapture API
    /// </summary>
    public class CaptureService : ICaptureService
    {
        /// <summary>
        /// Not read by this class. Socket use is controlled through DoNotUseWebSocket on the core.
        /// </summary>
        internal bool _usingWebsocket = true;
        public ICapture captureCore;
        /// <summary>
        /// The device instance made on the core in the constructor, whose info DeviceInfo reads.
        /// </summary>
        private ICaptureDevice captureDevice;

        public CaptureService()
        {
            // The handler is attached once per instance and never detached, so the core keeps this
            // service alive.
            captureCore = SktClassFactory.createCaptureInstance();
            captureCore.CaptureEvent += CaptureCore_CaptureEvent;
            captureDevice = SktClassFactory.createDeviceInstance(captureCore);
        }

        private void CaptureCore_CaptureEvent(object sender, ICapture.CaptureEventArgs e)
        {
            // Set before the try so a failed conversion still raises MainCaptureEvent. Handlers
            // get a default args object and should treat it as invalid.
            CaptureEventServiceArgs args = new CaptureEventServiceArgs();

            try
            {
                args = ConvertService.CaptureEventArgsToService(e);
            }
            catch (Exception)
            {
                // do nothing, this will cause the code to return an empty args which can be considered invalid
            }

            // Raised on the thread the SDK event arrives on. The null check skips the call when
            // there are no subscribers.
            this.MainCaptureEvent?.Invoke(this, args);
        }

        public event EventHandler<CaptureEventServiceArgs> MainCaptureEvent;

        public bool DoNotUseWebSocket
        {
            get => captureCore.DoNotUseWebSocket;
            set => captureCore.DoNotUseWebSocket = value;
        }

		public ICaptureDeviceInfoService DeviceInfo
        {
            // Converts on every read, so each call returns a new service object.
            get { return ConvertService.DeviceInfoToService(captureDevice.DeviceInfo); }
            set { throw new NotSupportedException(); }
		}
		
		public string Guid => captureCore.Guid;

        public Task<WaitResultService> WaitForCaptureEventAsync(int ulTimeout, CancellationToken cancellationToken = new CancellationToken())
        {
            // res.Result rethrows the fault when the SDK task faulted or was cancelled, so the
            // returned task fails with an AggregateException rather than yielding a
            // WaitResultService.
            return captureCore.WaitForCaptureEventAsync(ulTimeout, cancellationToken)
                              .ContinueWith(res => new WaitResultService()
                              {
                                  captureDevice = ConvertService.CaptureDeviceToService(res.Result.captureDevice),
                                  code = res.Result.code,
                                  message = res.Result.message,
                                  captureEvent = ConvertService.CaptureEventToService(res.Result.captureEvent)
                              });
        }

        public Task<long> OpenAsync(string strAppInfoOrDeviceGuid, CancellationToken cancellationToken = new CancellationToken())
        {
            return captureCore.OpenAsync(strAppInfoOrDeviceGuid, cancellationToken);
        }

        public Task<long> CloseAsync(CancellationToken cancellationToken = new CancellationToken())
        {
            return captureCore.CloseAsync(cancellationToken);
        }

        public Task<IPropertyResultService> SetPropertyAsync(ICapturePropertyService captureProperty, CancellationToken cancellationToken = new CancellationToken())
        {
            // The service property is copied into a new SDK property from the factory, so changes
            // the SDK makes do not reach the caller's object. The converted result property is
            // returned instead.
            ICaptureProperty prop = ConvertService.PropertyFromService(captureProperty);
            return captureCore.SetPropertyAsync(prop, cancellationToken)
                                        .ContinueWith<IPropertyResultService>(res => new PropertyResultService()
                                        {
                                            Message = res.Result.Message,
                                            Result = res.Result.Result,
                                            Property = ConvertService.PropertyToService(res.Result.Property)
                                        });
        }

        public Task<IPropertyResultService> GetPropertyAsync(ICapturePropertyService captureProperty, CancellationToken cancellationToken = new CancellationToken())
        {
            ICaptureProperty prop = ConvertService.PropertyFromService(captureProperty);
            // Same conversion as SetPropertyAsync: the caller's object stays unchanged and the
            // result carries a new converted property.
            return captureCore.GetPropertyAsync(prop, cancellationToken)
                              .ContinueWith<IPropertyResultService>(res => new PropertyResultService()
                              {
                                  Message = res.Result.Message,
                                  Result = res.Result.Result,
                                  Property = ConvertService.PropertyToService(res.Result.Property)
                              });
        }
    }

    internal class ConvertService
    {
        internal static ICapturePropertyService PropertyToService(ICaptureProperty property)
        {
            return new CapturePropertyService()
            {
                ID = property.ID,
                Type = property.Type,
                Byte = property.Byte,
                Ulong = property.Ulong,
                Array = property.Array,
                String = property.String,
                DataSource = CaptureDataSourceToService(property.DataSource),
                version = CaptureVersionToService(property.Version),
                Context = property.Context,
            };
        }

        /// <summary>
        /// Returns null for a null SDK version, so CapturePropertyService.Version can be null.
        /// </summary>
        private static ICaptureVersionService CaptureVersionToService(ICaptureVersion sdkVersion)
        {
            CaptureVersionService version = null;
            if (sdkVersion != null)
            {
                version = new CaptureVersionService();
                version.SetVersion(sdkVersion.dwMajor, sdkVersion.dwMiddle, sdkVersion.dwMinor, sdkVersion.dwBuild, sdkVersion.wMonth, sdkVersion.wDay, sdkVersion.wYear, sdkVersion.wHour, sdkVersion.wMinute);
            }
            return version;
        }

        internal static CaptureEventServiceArgs CaptureEventArgsToService(ICapture.CaptureEventArgs e)
        {
            return new CaptureEventServiceArgs()
            {
                captureDevice = CaptureDeviceToService(e.captureDevice),
                captureEvent = CaptureEventToService(e.captureEvent)
            };
        }

        internal static ICaptureProperty PropertyFromService(ICapturePropertyService captureProperty)
        {
            ICaptureProperty prop = SktClassFactory.createCaptureProperty();
            prop.ID = captureProperty.ID;
            prop.Type = captureProperty.Type;
            prop.Byte = captureProperty.Byte;
            prop.Ulong = captureProperty.Ulong;
            prop.String = captureProperty.String;
            prop.Array = captureProperty.Array;
            // Copies into the DataSource that the factory property already holds. Name is not
            // copied because the SDK data source name has no setter. A null service data source
            // leaves the defaults in place.
            CaptureDataSourceFromService(prop.DataSource, captureProperty.DataSource);
            prop.Context = captureProperty.Context;
            return prop;
        }

        internal static ICaptureDeviceInfoService DeviceInfoToService(ICaptureDeviceInfo deviceInfo)
        {
            CaptureDeviceInfoService deviceInfoService = null;
            if (deviceInfo != null)
            {
                deviceInfoService = new CaptureDeviceInfoService();
                deviceInfoService.Initialize(deviceInfo.Guid, deviceInfo.Name, deviceInfo.Type);
            }
            return deviceInfoService;
        }

        internal static ICaptureDeviceInfo DeviceInfoFromService(ICaptureDeviceInfoService deviceInfoService)
        {
            return new CaptureDeviceInfo(deviceInfoService.Guid, deviceInfoService.Name, deviceInfoService.Type);
        }

        /// <summary>
        /// Always wraps the device, even when it is null. Converters here do not null-check it.
        /// </summary>
        internal static ICaptureDeviceService CaptureDeviceToService(ICaptureDevice captureDevice)
        {
            return new CaptureDeviceService(captureDevice);
        }

        internal static ICaptureEventService CaptureEventToService(ICaptureEvent captureEvent)
        {
            // Starts as "" so events that carry no string still give an empty DataString, never
            // null.
            String dataString = "";
            byte[] dataArray = null;
            ICaptureDecodedData dataDecodedData = null;
            ICaptureDeviceInfo deviceInfo = null;
            // Only the payload field that matches DataType is read. The other casts on
            // CaptureEvent would throw InvalidCastException for a payload of another type. An
            // unknown DataType keeps only id, byte and long.
            if (captureEvent.DataType == (int)EventDataType.String)
            {
                dataString = captureEvent.DataString;
            }
            else if (captureEvent.DataType == (int)EventDataType.Array)
            {
                dataArray = captureEvent.DataArray;
            }
            else if (captureEvent.DataType == (int)EventDataType.DecodedData)
            {
                dataDecodedData = captureEvent.DataDecodedData;
            }
            else if (captureEvent.DataType == (int)EventDataType.DeviceInfo)
            {
                deviceInfo = captureEvent.DeviceInfo;
            }
            return new CaptureEventService(captureEvent.EventID,
                                    captureEvent.DataType,
                                    captureEvent.DataByte,
                                    captureEvent.DataLong,
                                    dataArray,
                                    dataString,
                                    CaptureDecodedDataToService(dataDecodedData),
                                    DeviceInfoToService(deviceInfo));
        }

        private static ICaptureDecodedDataService CaptureDecodedDataToService(ICaptureDecodedData dataDecodedData)
        {
            CaptureDecodedDataService decodedData = null;
            if (dataDecodedData != null)
            {
                decodedData = new CaptureDecodedDataService(dataDecodedData.DataSourceID, dataDecodedData.DataSourceName, dataDecodedData.Data);
            }
            return decodedData;
        }

        /// <summary>
        /// Returns null for a null source. Name is fixed at construction because the service Name
        /// is read-only.
        /// </summary>
        internal static ICaptureDataSourceService CaptureDataSourceToService(ICaptureDataSource dataSource)
        {
            CaptureDataSourceService source = null;
            if (dataSource != null)
            {
                source = new CaptureDataSourceService(dataSource.Name);
                source.ID = dataSource.ID;
                source.Flags = dataSource.Flags;
                source.Param = dataSource.Param;
                source.Status = dataSource.Status;
            }
            return source;
        }

        internal static void CaptureDataSourceFromService(ICaptureDataSource dataSource, ICaptureDataSourceService dataSourceFromService)
        {
            if (dataSourceFromService != null)
            {
                dataSource.ID = dataSourceFromService.ID;
                dataSource.Param = dataSourceFromService.Param;
                dataSource.Flags = dataSourceFromService.Flags;
                dataSource.Status = dataSourceFromService.Status;
            }
        }
    }


    public class CapturePropertyService : ICapturePropertyService
    {
        public ICaptureVersionService version;

        public override int ID { get; set; }
        public override byte Type { get; set; }
        public override byte Byte { get; set; }
        public override int Ulong { get; set; }
        public override string String { get; set; }
        public override byte[] Array { get; set; }
        public override ICaptureDataSourceService DataSource { get; set; }
        public override ICaptureVersionService Version => version;
        public override object Context { get; set; }
    };

    public class CaptureVersionService : ICaptureVersionService
    {
        int Major;
        int Middle;
        int Minor;
        int Build;
        short Month;
        short Day;
        short Year;
        short Hour;
        short Minute;

        public void SetVersion(int Major, int Middle, int Minor, int Build, short Month, short Day, short Year, short Hour, short Minute)
        {
            this.Major = Major;
            this.Middle = Middle;
            this.Minor = Minor;
            this.Build = Build;
            this.Month = Month;
            this.Day = Day;
            this.Year = Year;
            this.Hour = Hour;
            this.Minute = Minute;
        }

        public int dwMajor { get { return Major; } }
        public int dwMiddle { get { return Middle; } }
        public int dwMinor { get { return Minor; } }
        public int dwBuild { get { return Build; } }
        public short wMonth { get { return Month; } }
        public short wDay { get { return Day; } }
        public short wYear { get { return Year; } }
        public short wHour { get { return Hour; } }
        public short wMinute { get { return Minute; } }
    };

    public class CaptureDeviceInfoService : ICaptureDeviceInfoService
    {
        private string guid;
        private string name;
        private int type;

        public CaptureDeviceInfoService()
        {
        }

        /// <summary>
        /// Copy constructor. It copies the references, not the string contents.
        /// </summary>
        public CaptureDeviceInfoService(CaptureDeviceInfoService info)
        {
            guid = info.guid;
            name = info.name;
            type = info.type;
        }

        public void Initialize(string guid,
                       string name,
                       int type)
        {
            this.guid = guid;
            this.name = name;
            this.type = type;
        }

        public override string Guid => guid;
        public override string Name => name;
        public override int Type => type;
    }


    public class CaptureEventService : ICaptureEventService
    {
        private readonly int eventID;
        private readonly int dataType;
        private readonly byte dataByte;
        private readonly long dataLong;
        private readonly byte[] dataArray;
        private readonly string dataString;
        readonly ICaptureDecodedDataService dataDecodedData;
        private readonly ICaptureDeviceInfoService deviceInfo;

        public CaptureEventService(int eventID,
                            int dataType,
                            byte dataByte,
                            long dataLong,
                            byte[] dataArray,
                            string dataString,
                            ICaptureDecodedDataService dataDecodedData,
                            ICaptureDeviceInfoService deviceInfo)
        {
            this.eventID = eventID;
            this.dataType = dataType;
            this.dataByte = dataByte;
            this.dataLong = dataLong;
            this.dataArray = dataArray;

            // A null DataString is turned into "", so readers never see null here.
            this.dataString = "";
            if (dataString != null)
                this.dataString = dataString;
            this.dataDecodedData = dataDecodedData;
            this.deviceInfo = deviceInfo;
        }

        public override int EventID => eventID;
        public override int DataType => dataType;
        public override byte DataByte => dataByte;
        public override long DataLong => dataLong;
        public override byte[] DataArray => dataArray;
        public override string DataString => dataString;
        public override ICaptureDecodedDataService DataDecodedData => dataDecodedData;
        public override ICaptureDeviceInfoService DeviceInfo => deviceInfo;
    }

    public class CaptureDecodedDataService : ICaptureDecodedDataService
    {
        private readonly int dataSourceID;
        private readonly string dataSourceName;
        private readonly byte[] data;

        public CaptureDecodedDataService(int dataSourceID, string dataSourceName, byte[] data)
        {
            this.dataSourceID = dataSourceID;
            this.dataSourceName = dataSourceName;
            // Data stays null when null is passed, so callers must check it.
            if (data != null)
                this.data = data;
        }

        public override byte[] Data => data;
        public override int DataSourceID => dataSourceID;
        public override string DataSourceName => dataSourceName;
    };

    public class CaptureDataSourceService : ICaptureDataSourceService
    {
        public CaptureDataSourceService()
        {
        }

        public CaptureDataSourceService(string name)
        {
            this.name = name;
        }
        private readonly string name;

        public override int ID { get; set; }
        public override int Flags { get; set; }
        public override int Param { get; set; }
        public override string Name => name;
        public override int Status { get; set; }
    };
}
