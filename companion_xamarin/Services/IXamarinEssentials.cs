/*
 * Wraps connectivity, typed preference get/set/remove, screen pixel size, OS version and URI
 * opening behind an interface, so callers need not depend on Xamarin.Essentials directly and can
 * be given another implementation.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace companion_xamarin.Services
{
    public interface IXamarinEssentials
    {
        bool IsConnectedToInternet();
        /// <summary>
        /// The overload is chosen by the type of defaultValue, which also fixes the type of the
        /// value returned.
        /// </summary>
        String PreferencesGet(String key, String defaultValue);
        bool PreferencesGet(String key, bool defaultValue);
        int PreferencesGet(String key, int defaultValue);
        DateTime PreferencesGet(String key, DateTime defaultValue);
        void PreferencesSet(String key, String value);
        void PreferencesSet(String key, bool value);
        void PreferencesSet(String key, int value);
        void PreferencesSet(String key, DateTime value);
        void PreferencesRemove(String key);
        double GetDevicePixelWidth();
        double GetDevicePixelHeight();
        string GetOSVersionNumber();
        Task OpenAsync(Uri uri);
    }
}
