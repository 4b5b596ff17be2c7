/*
 * STAND-IN for the scanner SDK and the scanners themselves (no registry serves them). A plain
 * simulation: SimulatedScanners holds a few simulated scanners; each opened ICapture client gets a
 * device arrival for every connected scanner, removals and decoded data as they happen, and
 * property get/set answered from the state each simulated scanner keeps. Only the members the
 * app calls exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ElriZo.Capture
{
    /// <summary>
    /// SimulatedScanners holds the shared state. Connect, Disconnect and Scan change it and call
    /// Raise on a copy of the open SimCapture clients, and Raise both queues each event for
    /// WaitForCaptureEventAsync and fires CaptureEvent at once. SimDevice answers property calls
    /// only while its scanner is connected. An ID outside the fixed ones reads as not supported
    /// until something sets it. A reset clears the stored settings, counts the reset and
    /// disconnects the scanner. SimCapture itself answers only the Version property.
    /// </summary>
    public enum EventDataType { None = 0, Byte = 1, Ulong = 2, Array = 3, String = 4, DecodedData = 5, DeviceInfo = 6 }

    public static class CaptureEventIds
    {
        public const int DeviceArrival = 1;
        public const int DeviceRemoval = 2;
        public const int DecodedData = 5;
    }

    public static class CapturePropertyIds
    {
        public const int Version = 0x100;
        public const int FriendlyName = 0x201;
        public const int BluetoothAddress = 0x202;
        public const int BatteryLevel = 0x203;
        public const int DecodeAction = 0x204;
        public const int DataConfirmation = 0x205;
        public const int Reset = 0x206;
    }

    public static class CaptureErrors
    {
        public const long ESKT_NOERROR = 0;
        public const long ESKT_ALREADYOPEN = -3;
        public const long ESKT_NOTOPENED = -4;
        public const long ESKT_NOTSUPPORTED = -15;
        public const long ESKT_INVALIDHANDLE = -19;
        public const long ESKT_TIMEOUT = -32;
    }

    public interface ICaptureVersion
    {
        int dwMajor { get; }
        int dwMiddle { get; }
        int dwMinor { get; }
        int dwBuild { get; }
        short wMonth { get; }
        short wDay { get; }
        short wYear { get; }
        short wHour { get; }
        short wMinute { get; }
    }

    public abstract class ICaptureDataSource
    {
        public abstract int ID { get; set; }
        public abstract int Flags { get; set; }
        public abstract int Status { get; set; }
        public abstract int Param { get; set; }
        public abstract string Name { get; }
    }

    public abstract class ICaptureDecodedData
    {
        public abstract int DataSourceID { get; }
        public abstract string DataSourceName { get; }
        public abstract byte[] Data { get; }
    }

    public abstract class ICaptureDeviceInfo
    {
        public abstract string Guid { get; }
        public abstract string Name { get; }
        public abstract int Type { get; }
    }

    public abstract class ICaptureEvent
    {
        public abstract int EventID { get; }
        public abstract int DataType { get; }
        public abstract byte DataByte { get; }
        public abstract long DataLong { get; }
        public abstract byte[] DataArray { get; }
        public abstract string DataString { get; }
        public abstract ICaptureDecodedData DataDecodedData { get; }
        public abstract ICaptureDeviceInfo DeviceInfo { get; }
    }

    public abstract class ICaptureProperty
    {
        public abstract int ID { get; set; }
        public abstract byte Type { get; set; }
        public abstract byte Byte { get; set; }
        public abstract int Ulong { get; set; }
        public abstract byte[] Array { get; set; }
        public abstract string String { get; set; }
        public abstract ICaptureVersion Version { get; }
        public abstract ICaptureDataSource DataSource { get; set; }
        public abstract object Context { get; set; }
    }

    public class CapturePropertyResult
    {
        public long Result;
        public string Message = "";
        public ICaptureProperty Property;
    }

    public class CaptureWaitResult
    {
        public ICaptureDevice captureDevice;
        public long code;
        public string message = "";
        public ICaptureEvent captureEvent;
    }

    public abstract class ICaptureDevice
    {
        public abstract string Guid { get; }
        public abstract ICaptureDeviceInfo DeviceInfo { get; }
        public abstract Task<long> OpenAsync(string strAppInfoOrDeviceGuid, CancellationToken cancellationToken = default);
        public abstract Task<long> CloseAsync(CancellationToken cancellationToken = default);
        public abstract Task<CapturePropertyResult> GetPropertyAsync(ICaptureProperty property, CancellationToken cancellationToken = default);
        public abstract Task<CapturePropertyResult> SetPropertyAsync(ICaptureProperty property, CancellationToken cancellationToken = default);
    }

    public abstract class ICapture
    {
        public class CaptureEventArgs : EventArgs
        {
            public ICaptureDevice captureDevice;
            public ICaptureEvent captureEvent;
        }

        public abstract event EventHandler<CaptureEventArgs> CaptureEvent;
        public abstract bool DoNotUseWebSocket { get; set; }
        public abstract string Guid { get; }
        public abstract Task<long> OpenAsync(string strAppInfoOrDeviceGuid, CancellationToken cancellationToken = default);
        public abstract Task<long> CloseAsync(CancellationToken cancellationToken = default);
        public abstract Task<CapturePropertyResult> GetPropertyAsync(ICaptureProperty property, CancellationToken cancellationToken = default);
        public abstract Task<CapturePropertyResult> SetPropertyAsync(ICaptureProperty property, CancellationToken cancellationToken = default);
        public abstract Task<CaptureWaitResult> WaitForCaptureEventAsync(int timeout, CancellationToken cancellationToken = default);
    }

    public static class SktClassFactory
    {
        public static ICapture createCaptureInstance() => new SimCapture();
        public static ICaptureDevice createDeviceInstance(ICapture capture) => new SimDevice(null);
        public static ICaptureProperty createCaptureProperty() => new SimProperty();
    }

    /// <summary>One simulated scanner and the state it keeps.</summary>
    public class SimulatedScanner
    {
        public string Name;
        public string BluetoothAddress;
        public string Guid = System.Guid.NewGuid().ToString();
        public int Type;
        public string Version = "1.0.0";
        public int BatteryLevel = 100;
        public bool Connected;
        public int Resets;
        public readonly Dictionary<int, object> Properties = new Dictionary<int, object>();
    }

    /// <summary>The simulated capture service: the scanners in reach and the clients open on it.</summary>
    public static class SimulatedScanners
    {
        public static readonly List<SimulatedScanner> All = new List<SimulatedScanner>();
        internal static readonly List<SimCapture> Clients = new List<SimCapture>();
        public static string CaptureVersion = "1.0.0.0";

        public static SimulatedScanner Add(string name, string bluetoothAddress, int type, int batteryLevel)
        {
            var scanner = new SimulatedScanner { Name = name, BluetoothAddress = bluetoothAddress, Type = type, BatteryLevel = batteryLevel };
            lock (All) All.Add(scanner);
            return scanner;
        }

        public static SimulatedScanner Find(string nameOrAddress)
        {
            lock (All)
                return All.FirstOrDefault(s => string.Equals(s.BluetoothAddress, nameOrAddress, StringComparison.OrdinalIgnoreCase)
                                            || string.Equals(s.Name, nameOrAddress, StringComparison.OrdinalIgnoreCase));
        }

        public static void Connect(SimulatedScanner scanner)
        {
            if (scanner.Connected) return;
            scanner.Connected = true;
            foreach (var client in ClientsNow()) client.Raise(CaptureEventIds.DeviceArrival, scanner, null);
        }

        public static void Disconnect(SimulatedScanner scanner)
        {
            if (!scanner.Connected) return;
            scanner.Connected = false;
            foreach (var client in ClientsNow()) client.Raise(CaptureEventIds.DeviceRemoval, scanner, null);
        }

        public static void Scan(SimulatedScanner scanner, string data)
        {
            if (!scanner.Connected) return;
            foreach (var client in ClientsNow()) client.Raise(CaptureEventIds.DecodedData, scanner, data);
        }

        static List<SimCapture> ClientsNow() { lock (Clients) return Clients.ToList(); }
    }

    internal class SimDeviceInfo : ICaptureDeviceInfo
    {
        readonly SimulatedScanner s;
        public SimDeviceInfo(SimulatedScanner scanner) { s = scanner; }
        public override string Guid => s.Guid;
        public override string Name => s.Name;
        public override int Type => s.Type;
    }

    internal class SimDataSource : ICaptureDataSource
    {
        public override int ID { get; set; }
        public override int Flags { get; set; }
        public override int Status { get; set; }
        public override int Param { get; set; }
        public override string Name => "";
    }

    internal class SimVersion : ICaptureVersion
    {
        public int dwMajor { get; set; }
        public int dwMiddle { get; set; }
        public int dwMinor { get; set; }
        public int dwBuild { get; set; }
        public short wMonth { get; set; }
        public short wDay { get; set; }
        public short wYear { get; set; }
        public short wHour { get; set; }
        public short wMinute { get; set; }

        public static SimVersion Parse(string text)
        {
            var parts = (text ?? "").Split('.').Select(p => int.TryParse(p, out var n) ? n : 0).Concat(new[] { 0, 0, 0, 0 }).ToArray();
            return new SimVersion { dwMajor = parts[0], dwMiddle = parts[1], dwMinor = parts[2], dwBuild = parts[3] };
        }
    }

    internal class SimProperty : ICaptureProperty
    {
        public override int ID { get; set; }
        public override byte Type { get; set; }
        public override byte Byte { get; set; }
        public override int Ulong { get; set; }
        public override byte[] Array { get; set; }
        public override string String { get; set; }
        public SimVersion version;
        public override ICaptureVersion Version => version;
        public override ICaptureDataSource DataSource { get; set; } = new SimDataSource();
        public override object Context { get; set; }
    }

    internal class SimDecodedData : ICaptureDecodedData
    {
        public override int DataSourceID => 1;
        public override string DataSourceName => "Code 128";
        public byte[] data;
        public override byte[] Data => data;
    }

    internal class SimEvent : ICaptureEvent
    {
        public int id, type;
        public object data;
        public override int EventID => id;
        public override int DataType => type;
        public override byte DataByte => 0;
        public override long DataLong => 0;
        public override byte[] DataArray => data as byte[];
        public override string DataString => data as string;
        public override ICaptureDecodedData DataDecodedData => data as ICaptureDecodedData;
        public override ICaptureDeviceInfo DeviceInfo => data as ICaptureDeviceInfo;
    }

    /// <summary>A simulated scanner seen through the SDK device handle.</summary>
    internal class SimDevice : ICaptureDevice
    {
        internal SimulatedScanner scanner;
        bool open;
        public SimDevice(SimulatedScanner scanner) { this.scanner = scanner; }
        public override string Guid => scanner?.Guid;
        public override ICaptureDeviceInfo DeviceInfo => scanner == null ? null : new SimDeviceInfo(scanner);

        public override Task<long> OpenAsync(string guid, CancellationToken cancellationToken = default)
        {
            if (scanner == null) scanner = SimulatedScanners.Find(guid) ?? SimulatedScanners.All.FirstOrDefault(s => s.Guid == guid);
            if (scanner == null) return Task.FromResult(CaptureErrors.ESKT_INVALIDHANDLE);
            if (open) return Task.FromResult(CaptureErrors.ESKT_ALREADYOPEN);
            open = true;
            return Task.FromResult(CaptureErrors.ESKT_NOERROR);
        }

        public override Task<long> CloseAsync(CancellationToken cancellationToken = default)
        {
            if (!open) return Task.FromResult(CaptureErrors.ESKT_NOTOPENED);
            open = false;
            return Task.FromResult(CaptureErrors.ESKT_NOERROR);
        }

        public override Task<CapturePropertyResult> GetPropertyAsync(ICaptureProperty property, CancellationToken cancellationToken = default)
        {
            var result = new SimProperty { ID = property.ID };
            if (scanner == null || !scanner.Connected) return Task.FromResult(new CapturePropertyResult { Result = CaptureErrors.ESKT_INVALIDHANDLE, Property = result });
            switch (property.ID)
            {
                case CapturePropertyIds.FriendlyName: result.String = scanner.Name; break;
                case CapturePropertyIds.BluetoothAddress: result.String = scanner.BluetoothAddress; break;
                case CapturePropertyIds.BatteryLevel: result.Ulong = scanner.BatteryLevel; break;
                case CapturePropertyIds.Version: result.version = SimVersion.Parse(scanner.Version); break;
                default:
                    if (!scanner.Properties.TryGetValue(property.ID, out var value))
                        return Task.FromResult(new CapturePropertyResult { Result = CaptureErrors.ESKT_NOTSUPPORTED, Property = result });
                    if (value is int n) result.Ulong = n; else result.String = value as string;
                    break;
            }
            return Task.FromResult(new CapturePropertyResult { Result = CaptureErrors.ESKT_NOERROR, Property = result });
        }

        public override Task<CapturePropertyResult> SetPropertyAsync(ICaptureProperty property, CancellationToken cancellationToken = default)
        {
            if (scanner == null || !scanner.Connected) return Task.FromResult(new CapturePropertyResult { Result = CaptureErrors.ESKT_INVALIDHANDLE, Property = property });
            switch (property.ID)
            {
                case CapturePropertyIds.FriendlyName: scanner.Name = property.String; break;
                case CapturePropertyIds.Reset:
                    // A reset drops the settings the scanner kept and disconnects it.
                    scanner.Properties.Clear();
                    scanner.Resets++;
                    SimulatedScanners.Disconnect(scanner);
                    break;
                default: scanner.Properties[property.ID] = property.String != null ? (object)property.String : property.Ulong; break;
            }
            return Task.FromResult(new CapturePropertyResult { Result = CaptureErrors.ESKT_NOERROR, Property = property });
        }
    }

    /// <summary>One client connection to the simulated capture service.</summary>
    internal class SimCapture : ICapture
    {
        readonly Queue<CaptureWaitResult> pending = new Queue<CaptureWaitResult>();
        bool open;
        public override event EventHandler<CaptureEventArgs> CaptureEvent;
        public override bool DoNotUseWebSocket { get; set; }
        public override string Guid { get; } = System.Guid.NewGuid().ToString();

        public override Task<long> OpenAsync(string appInfo, CancellationToken cancellationToken = default)
        {
            if (open) return Task.FromResult(CaptureErrors.ESKT_ALREADYOPEN);
            open = true;
            lock (SimulatedScanners.Clients) SimulatedScanners.Clients.Add(this);
            lock (SimulatedScanners.All)
                foreach (var scanner in SimulatedScanners.All.Where(s => s.Connected).ToList())
                    Raise(CaptureEventIds.DeviceArrival, scanner, null);
            return Task.FromResult(CaptureErrors.ESKT_NOERROR);
        }

        public override Task<long> CloseAsync(CancellationToken cancellationToken = default)
        {
            if (!open) return Task.FromResult(CaptureErrors.ESKT_NOTOPENED);
            open = false;
            lock (SimulatedScanners.Clients) SimulatedScanners.Clients.Remove(this);
            return Task.FromResult(CaptureErrors.ESKT_NOERROR);
        }

        public override Task<CapturePropertyResult> GetPropertyAsync(ICaptureProperty property, CancellationToken cancellationToken = default)
        {
            var result = new SimProperty { ID = property.ID };
            if (!open) return Task.FromResult(new CapturePropertyResult { Result = CaptureErrors.ESKT_NOTOPENED, Property = result });
            if (property.ID != CapturePropertyIds.Version) return Task.FromResult(new CapturePropertyResult { Result = CaptureErrors.ESKT_NOTSUPPORTED, Property = result });
            result.version = SimVersion.Parse(SimulatedScanners.CaptureVersion);
            return Task.FromResult(new CapturePropertyResult { Result = CaptureErrors.ESKT_NOERROR, Property = result });
        }

        public override Task<CapturePropertyResult> SetPropertyAsync(ICaptureProperty property, CancellationToken cancellationToken = default)
            => Task.FromResult(new CapturePropertyResult { Result = open ? CaptureErrors.ESKT_NOTSUPPORTED : CaptureErrors.ESKT_NOTOPENED, Property = property });

        public override async Task<CaptureWaitResult> WaitForCaptureEventAsync(int timeout, CancellationToken cancellationToken = default)
        {
            var until = DateTime.UtcNow.AddMilliseconds(timeout);
            while (true)
            {
                lock (pending) if (pending.Count > 0) return pending.Dequeue();
                if (DateTime.UtcNow >= until) return new CaptureWaitResult { code = CaptureErrors.ESKT_TIMEOUT, captureEvent = new SimEvent() };
                await Task.Delay(10, cancellationToken);
            }
        }

        internal void Raise(int eventId, SimulatedScanner scanner, string decoded)
        {
            var ev = decoded == null
                ? new SimEvent { id = eventId, type = (int)EventDataType.DeviceInfo, data = new SimDeviceInfo(scanner) }
                : new SimEvent { id = eventId, type = (int)EventDataType.DecodedData, data = new SimDecodedData { data = System.Text.Encoding.UTF8.GetBytes(decoded) } };
            var device = new SimDevice(scanner);
            lock (pending) pending.Enqueue(new CaptureWaitResult { captureDevice = device, captureEvent = ev });
            CaptureEvent?.Invoke(this, new CaptureEventArgs { captureDevice = device, captureEvent = ev });
        }
    }
}

/// <summary>The SDK's device-type constants (global, as ScannerProperties reads them unqualified).</summary>
public static class SktScannerConstants
{
    public const int SKTSCAN_DEVICE_TYPE_NONE = 0;
    public const int DEVICE_TYPE_UNKNOWN_BT_CLASS = 1;
    public const int DEVICE_TYPE_GENERIC_7 = 2, DEVICE_TYPE_GENERIC_7_SCANNER = 3, DEVICE_TYPE_7X = 4, DEVICE_TYPE_7Xi = 5, DEVICE_TYPE_9 = 6;
    public const int DEVICE_TYPE_S700 = 10, DEVICE_TYPE_S730 = 11, DEVICE_TYPE_S740 = 12, DEVICE_TYPE_S750 = 13, DEVICE_TYPE_S760 = 14;
    public const int DEVICE_TYPE_S800 = 20, DEVICE_TYPE_S840 = 21, DEVICE_TYPE_S850 = 22, DEVICE_TYPE_S860 = 23;
    public const int DEVICE_TYPE_D700 = 30, DEVICE_TYPE_D730 = 31, DEVICE_TYPE_D740 = 32, DEVICE_TYPE_D750 = 33, DEVICE_TYPE_D760 = 34, DEVICE_TYPE_D790 = 35;
}
