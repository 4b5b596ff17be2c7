/*
 * The application: registers the project's own services with DependencyService (a platform head
 * may register its own essentials first), opens the capture client and reads its version, turns
 * the capture helper's scanner events into NewsCorp messages, and starts on the welcome walkthrough.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using companion_xamarin.Helpers;
using companion_xamarin.Services;
using companion_xamarin.Services.Implementations;
using companion_xamarin.Views;
using ElriZo.Capture;
using Microsoft.AppCenter.Analytics;
using Xamarin.Forms;

namespace companion_xamarin
{
    public partial class App : Application
    {
        /// <summary>
        /// Both this class and the Android MyApplication pass this value to
        /// CaptureService.OpenAsync, so both open the capture client with the same app identity.
        /// </summary>
        public const string AppInfo = "android:com.elrizo.companion";

        /// <summary>
        /// RestartCaptureClientAsync replaces this on every call. DevicesViewModel reads its device
        /// list to mark scanners as connected. It stays null until the first restart reaches the
        /// assignment below.
        /// </summary>
        public static CaptureHelper captureHelper;
        /// <summary>
        /// Held so that the next restart can close the client before opening another one.
        /// </summary>
        static CaptureService captureService;

        public App()
        {
            // Checking first keeps an implementation that was registered earlier instead of
            // replacing it with the shared one.
            if (DependencyService.Get<IXamarinEssentials>() == null)
                DependencyService.Register<IXamarinEssentials, XamarinEssentials>();
            var essentials = DependencyService.Get<IXamarinEssentials>();
            // The preference is stored as text and compared with bool.TrueString. A missing key
            // reads as "False", so only the exact text "True" turns legacy support on.
            GlobalAppSettings.SupportLegacyScanningApps = essentials.PreferencesGet(GlobalConstants.SupportLegacyApps, "False") == bool.TrueString;
            // This is registered as a singleton before any page is built, so every view model that
            // resolves IDevicesService gets the same storage.
            DependencyService.RegisterSingleton<IDevicesService>(new DevicesService(new ScannerStorage(essentials, new MasterAccess(essentials))));

            MainPage = new NavigationPage(new WelcomePage()) { BarBackgroundColor = Color.FromHex(GlobalConstants.BarBackgroundColor) };
            // A constructor cannot await, so the restart runs on its own while the welcome page is
            // already showing.
            _ = RestartCaptureClientAsync();
        }

        /// <summary>Closes any open capture client and opens a new one, with a fresh helper on it.</summary>
        public async Task RestartCaptureClientAsync()
        {
            // On the first call nothing is open yet. On later calls the old client is closed
            // before it is replaced, so only one client is left open.
            if (captureService != null)
                await captureService.CloseAsync();
            captureService = new CaptureService();
            var helper = new CaptureHelper(captureService.captureCore);
            // The battery query is awaited inside the handler, so the arrival message is posted
            // only after that query returns.
            helper.DeviceArrival += async (sender, device) => new NewsCorp.DeviceArrival
            {
                DeviceName = device.GetDeviceInfo().Name,
                BatteryLevel = (await device.GetBatteryLevelAsync()).Percentage,
                DeviceType = device.GetDeviceInfo().Type,
                DeviceGuid = device.GetDeviceInfo().Guid,
                BluetoothAddress = device.BluetoothAddress,
            }.Post(this);
            helper.DeviceRemoval += (sender, device) => new NewsCorp.DeviceRemoval
            {
                DeviceName = device.GetDeviceInfo().Name,
                DeviceType = device.GetDeviceInfo().Type,
                DeviceGuid = device.GetDeviceInfo().Guid,
                DeviceBluetoothAddress = device.BluetoothAddress,
            }.Post(this);
            // The message names its source by the device's name, not by its address.
            helper.DecodedData += (sender, e) => new NewsCorp.DeviceDecodedData { Data = e.Data, Source = e.Device.GetDeviceInfo().Name }.Post(this);
            // The helper is published and its handlers are attached before OpenAsync, so events
            // raised while the client opens already become messages.
            captureHelper = helper;
            long result = await captureService.OpenAsync(AppInfo);
            DebugPrint("Capture client opened: " + result);
            // Property can be absent. In that case version is null and CaptureVersion keeps its
            // previous value.
            var version = (await captureService.GetPropertyAsync(new CapturePropertyService { ID = CapturePropertyIds.Version })).Property?.Version;
            if (version != null)
                ScannerProperties.CaptureVersion = $"{version.dwMajor}.{version.dwMiddle}.{version.dwMinor}.{version.dwBuild}";
        }

        public static void DebugPrint(string message, string tag = "COMPANION2")
        {
            // The time is local, with a colon before the milliseconds, as in "[COMPANION2]
            // 14:05:09:123: text".
            Console.WriteLine($"[{tag}] {DateTimeOffset.Now:HH:mm:ss:fff}: {message}");
        }

        public static void PostAnalytics(string name, IDictionary<string, string> parameters = null)
        {
            // Events are sent only while the user's anonymous-data setting is on; otherwise they
            // are dropped without notice.
            if (GlobalAppSettings.SendAnonDataEnabled)
                Analytics.TrackEvent(name, parameters);
        }
    }
}
