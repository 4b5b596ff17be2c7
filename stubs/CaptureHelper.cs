/*
 * STAND-IN for the scanner SDK's helper layer: CaptureHelper keeps the list of scanners that a
 * capture client reports and raises arrival, removal and decoded-data events; CaptureHelperDevice
 * wraps one scanner's property calls (decode action, data confirmation, reset, battery level).
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElriZo.Capture
{
    /// <summary>
    /// Turns a capture client's raw events into a scanner list and three events. An arrival for an
    /// unknown GUID opens the device, stores it and announces it; a removal drops the stored entry.
    /// Decoded bytes go out as UTF-8 text with the stored device, or a fresh wrapper when none
    /// matches. CaptureHelperDevice packs the data confirmation as led, beep shifted by 2 and
    /// rumble by 4.
    /// </summary>
    public class CaptureHelper
    {
        readonly List<CaptureHelperDevice> devices = new List<CaptureHelperDevice>();

        public event EventHandler<CaptureHelperDevice> DeviceArrival;
        public event EventHandler<CaptureHelperDevice> DeviceRemoval;
        public event EventHandler<(CaptureHelperDevice Device, string Data)> DecodedData;

        public CaptureHelper(ICapture capture)
        {
            capture.CaptureEvent += (sender, e) =>
            {
                var arrived = new CaptureHelperDevice(e.captureDevice);
                var known = GetDevicesList().Find(d => d.GetDeviceInfo().Guid == arrived.GetDeviceInfo().Guid);
                switch (e.captureEvent.EventID)
                {
                    case CaptureEventIds.DeviceArrival:
                        if (known != null) return;
                        e.captureDevice.OpenAsync(arrived.GetDeviceInfo().Guid).Wait();
                        lock (devices) devices.Add(arrived);
                        OnDeviceArrival(arrived);
                        break;
                    case CaptureEventIds.DeviceRemoval:
                        if (known == null) return;
                        lock (devices) devices.Remove(known);
                        DeviceRemoval?.Invoke(this, known);
                        break;
                    case CaptureEventIds.DecodedData:
                        DecodedData?.Invoke(this, (known ?? arrived, System.Text.Encoding.UTF8.GetString(e.captureEvent.DataDecodedData.Data)));
                        break;
                }
            };
        }

        public List<CaptureHelperDevice> GetDevicesList()
        {
            lock (devices) return new List<CaptureHelperDevice>(devices);
        }

        /// <summary>Announces a scanner as arrived; the helper calls it for each new scanner.</summary>
        public void OnDeviceArrival(CaptureHelperDevice device)
        {
            DeviceArrival?.Invoke(this, device);
        }
    }

    public class CaptureHelperDevice
    {
        readonly ICaptureDevice device;

        public CaptureHelperDevice(ICaptureDevice device) { this.device = device; }

        public ICaptureDeviceInfo GetDeviceInfo() => device.DeviceInfo;

        public string BluetoothAddress => (device as SimDevice)?.scanner.BluetoothAddress;

        public class Result
        {
            public long Code;
            public bool IsSuccessful() => Code >= 0;
        }

        public class DecodeActionResult : Result
        {
            public bool Beep, Flash, Rumble;
        }

        public class BatteryLevelResult : Result
        {
            public int Percentage;
        }

        public async Task<DecodeActionResult> GetDecodeActionAsync()
        {
            var res = await device.GetPropertyAsync(new SimProperty { ID = CapturePropertyIds.DecodeAction });
            // Bit 0 beep, bit 1 flash, bit 2 rumble; a scanner never set answers beep and flash on.
            int action = res.Result == CaptureErrors.ESKT_NOTSUPPORTED ? 3 : res.Property.Ulong;
            long code = res.Result == CaptureErrors.ESKT_NOTSUPPORTED ? 0 : res.Result;
            return new DecodeActionResult { Code = code, Beep = (action & 1) != 0, Flash = (action & 2) != 0, Rumble = (action & 4) != 0 };
        }

        public async Task<Result> SetDecodeActionAsync(bool beep, bool flash, bool rumble)
        {
            int action = (beep ? 1 : 0) | (flash ? 2 : 0) | (rumble ? 4 : 0);
            var res = await device.SetPropertyAsync(new SimProperty { ID = CapturePropertyIds.DecodeAction, Ulong = action });
            return new Result { Code = res.Result };
        }

        public async Task<Result> SetDataConfirmationAsync(int led, int beep, int rumble)
        {
            var res = await device.SetPropertyAsync(new SimProperty { ID = CapturePropertyIds.DataConfirmation, Ulong = (rumble << 4) | (beep << 2) | led });
            return new Result { Code = res.Result };
        }

        public async Task<Result> SetScannerResetAsync()
        {
            var res = await device.SetPropertyAsync(new SimProperty { ID = CapturePropertyIds.Reset });
            return new Result { Code = res.Result };
        }

        public async Task<BatteryLevelResult> GetBatteryLevelAsync()
        {
            var res = await device.GetPropertyAsync(new SimProperty { ID = CapturePropertyIds.BatteryLevel });
            return new BatteryLevelResult { Code = res.Result, Percentage = res.Property.Ulong };
        }
    }
}
