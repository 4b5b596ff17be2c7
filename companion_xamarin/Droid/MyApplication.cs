/*
 * The Android application: keeps the instance MainActivity reaches and starts and closes the
 * capture service through the project's CaptureService.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Runtime;
using ElriZo.Capture;

namespace companion_xamarin.Droid
{
    [Application]
    public class MyApplication : Application
    {
        /// <summary>
        /// This is set in OnCreate and is null before then.
        /// </summary>
        public static MyApplication ApplicationInstance { get; private set; }

        /// <summary>
        /// This client is separate from the static one that App opens and restarts.
        /// </summary>
        CaptureService captureService;

        public MyApplication(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public override void OnCreate()
        {
            base.OnCreate();
            ApplicationInstance = this;
            // The task is not awaited and its result code is discarded.
            _ = StartCaptureServiceAsync();
        }

        public Task<long> StartCaptureServiceAsync()
        {
            captureService = new CaptureService();
            // OpenAsync's result code is returned so that a caller who awaits it can check it.
            return captureService.OpenAsync(App.AppInfo);
        }

        public void CloseCaptureService()
        {
            // The close is not awaited and the field is cleared at once. A
            // StartCaptureServiceAsync that follows can open a new client while the old one is
            // still closing.
            _ = captureService?.CloseAsync();
            captureService = null;
        }
    }
}
