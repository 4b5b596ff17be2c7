/*
 * IXamarinEssentials over Xamarin.Essentials, for the phone.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace companion_xamarin.Services.Implementations
{
    public class XamarinEssentials : IXamarinEssentials
    {
        /// <summary>
        /// Only full Internet access counts, so constrained or local-only access returns false.
        /// </summary>
        public bool IsConnectedToInternet() => Connectivity.NetworkAccess == NetworkAccess.Internet;
        /// <summary>
        /// The overload is chosen by the default value's type. App and AppSettingsViewModel use the
        /// string overload and compare the result with "True".
        /// </summary>
        public string PreferencesGet(string key, string defaultValue) => Preferences.Get(key, defaultValue);
        public bool PreferencesGet(string key, bool defaultValue) => Preferences.Get(key, defaultValue);
        public int PreferencesGet(string key, int defaultValue) => Preferences.Get(key, defaultValue);
        public DateTime PreferencesGet(string key, DateTime defaultValue) => Preferences.Get(key, defaultValue);
        public void PreferencesSet(string key, string value) => Preferences.Set(key, value);
        public void PreferencesSet(string key, bool value) => Preferences.Set(key, value);
        public void PreferencesSet(string key, int value) => Preferences.Set(key, value);
        public void PreferencesSet(string key, DateTime value) => Preferences.Set(key, value);
        public void PreferencesRemove(string key) => Preferences.Remove(key);
        /// <summary>
        /// Width and height come from the main display's current info in raw pixels, not in
        /// device-independent units.
        /// </summary>
        public double GetDevicePixelWidth() => DeviceDisplay.MainDisplayInfo.Width;
        public double GetDevicePixelHeight() => DeviceDisplay.MainDisplayInfo.Height;
        public string GetOSVersionNumber() => DeviceInfo.VersionString;
        /// <summary>
        /// AppsViewModel calls this only after IsConnectedToInternet has returned true.
        /// </summary>
        public Task OpenAsync(Uri uri) => Browser.OpenAsync(uri);
    }
}
