/*
 * Adapts a core ICaptureDevice to the service-layer interface, converting properties and device
 * info through ConvertService on the way in and out. The device comes from a constructor or from
 * SetCaptureService, which must run before other calls when the parameterless constructor is used.
 * OpenAsync and CloseAsync return -19 when no device is set; the property calls pass the device
 * task on and convert its result in a continuation.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace ElriZo.Capture
{
    public class CaptureDeviceService : ICaptureDeviceService
    {
        public ICaptureDevice device;
        private ICaptureDeviceInfoService deviceInfo;
        private CaptureService coreCapture;
		public CaptureDeviceService()
        {

        }
		public CaptureDeviceService(ICapture capture)
		{
            device = SktClassFactory.createDeviceInstance(capture);
		}
        public CaptureDeviceService(ICaptureDevice device)
		{
			this.device = device;
		}

        public string Guid => device.Guid;

        /// <summary>
        /// Converted from device.DeviceInfo on first read and cached; a value set here replaces the
        /// cache and is returned as is.
        /// </summary>
        public ICaptureDeviceInfoService DeviceInfo
        {
            get
            {
                if (deviceInfo == null)
                    deviceInfo = ConvertService.DeviceInfoToService(device.DeviceInfo);

                return deviceInfo;
            }
            set => deviceInfo = value;
        }

        public Task<long> OpenAsync(string strAppInfoOrDeviceGuid, CancellationToken cancellationToken = default)
        {
            if (device == null)
                return Task.Run(()=>
                {
                    return -19L;
                });
                
            return device.OpenAsync(strAppInfoOrDeviceGuid, cancellationToken);
        }

        public Task<long> CloseAsync(CancellationToken cancellationToken = default)
        {
            if (device == null)
                return Task.Run(() =>
                {
                    return -19L;
                });

            return device.CloseAsync(cancellationToken);
        }

        public Task<IPropertyResultService> GetPropertyAsync(ICapturePropertyService captureProperty, CancellationToken cancellationToken = default)
        {
            ICaptureProperty cp = ConvertService.PropertyFromService(captureProperty);
            // res.Result rethrows if the device call faulted or was cancelled, so the returned
            // task then faults with an AggregateException; otherwise the message and result code
            // are carried over and the property is converted back.
            return device.GetPropertyAsync(cp, cancellationToken).ContinueWith<IPropertyResultService>((res) =>
            {
                return new PropertyResultService()
                {
                    Message = res.Result.Message,
                    Result = res.Result.Result,
                    Property = ConvertService.PropertyToService(res.Result.Property)
                };
            });
        }

        /// <summary>
        /// Casts to CaptureService, so any other ICaptureService implementation throws
        /// InvalidCastException, then replaces the device with a new one built on its captureCore.
        /// </summary>
        public void SetCaptureService(ICaptureService captureService)
        {
            coreCapture = (CaptureService) captureService;
            device = SktClassFactory.createDeviceInstance(coreCapture.captureCore);
        }

        public Task<IPropertyResultService> SetPropertyAsync(ICapturePropertyService captureProperty, CancellationToken cancellationToken = default)
        {
            ICaptureProperty cp = ConvertService.PropertyFromService(captureProperty);
            return device.SetPropertyAsync(cp, cancellationToken).ContinueWith<IPropertyResultService>((res) =>
            {
                return new PropertyResultService()
                {
                    Message = res.Result.Message,
                    Result = res.Result.Result,
                    Property = ConvertService.PropertyToService(res.Result.Property)
                };
            });
        }
    }
}
