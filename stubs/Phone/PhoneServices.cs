/*
 * Stand-in for the phone: the platform services a head registers with DependencyService, kept in
 * this process. Preferences live in a JSON file, URLs opened are printed, the network is up unless
 * COMPANION_OFFLINE=1, and Bluetooth discovery pairs the first simulated scanner that is not yet
 * connected.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using companion_xamarin.Helpers;
using companion_xamarin.Interfaces;
using companion_xamarin.Services;
using ElriZo.Capture;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace PhoneStandIn
{
    public static class Phone
    {
        public static void Print(string line) => Console.WriteLine(line);

        /// <summary>Registers every phone service; preferences go to prefsFile.</summary>
        public static void Register(string prefsFile)
        {
            DependencyService.RegisterSingleton<IXamarinEssentials>(new PhoneEssentials(prefsFile));
            DependencyService.RegisterSingleton<IAppVersionAndBuild>(new PhoneVersion());
            DependencyService.RegisterSingleton<IBluetoothState>(new PhoneBluetooth());
            DependencyService.RegisterSingleton<IBrightnessService>(new PhoneBrightness());
            DependencyService.RegisterSingleton<IDiscoveryHelper>(new PhoneDiscovery());
            DependencyService.RegisterSingleton<INaturalPairing>(new PhoneNaturalPairing());
            DependencyService.RegisterSingleton<IPrintService>(new PhonePrint());
        }
    }

    public class PhoneEssentials : IXamarinEssentials
    {
        readonly string file;
        readonly Dictionary<string, string> prefs;

        public PhoneEssentials(string prefsFile)
        {
            file = prefsFile;
            prefs = File.Exists(file) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
        }

        string Get(string key) { lock (prefs) return prefs.TryGetValue(key, out var v) ? v : null; }

        void Set(string key, string value)
        {
            lock (prefs)
            {
                if (value == null) prefs.Remove(key); else prefs[key] = value;
                File.WriteAllText(file, JsonConvert.SerializeObject(prefs, Formatting.Indented));
            }
        }

        /// <summary>
        /// Connectivity comes only from COMPANION_OFFLINE here, not from the phone's actual network
        /// state.
        /// </summary>
        public bool IsConnectedToInternet() => Environment.GetEnvironmentVariable("COMPANION_OFFLINE") != "1";
        public string PreferencesGet(string key, string defaultValue) => Get(key) ?? defaultValue;
        public bool PreferencesGet(string key, bool defaultValue) => bool.TryParse(Get(key), out var v) ? v : defaultValue;
        public int PreferencesGet(string key, int defaultValue) => int.TryParse(Get(key), out var v) ? v : defaultValue;
        public DateTime PreferencesGet(string key, DateTime defaultValue) =>
            DateTime.TryParse(Get(key), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var v) ? v : defaultValue;
        public void PreferencesSet(string key, string value) => Set(key, value);
        public void PreferencesSet(string key, bool value) => Set(key, value.ToString());
        public void PreferencesSet(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
        public void PreferencesSet(string key, DateTime value) => Set(key, value.ToString("o", CultureInfo.InvariantCulture));
        public void PreferencesRemove(string key) => Set(key, null);
        /// <summary>
        /// Screen size and OS version are fixed values here, whatever the device, where a phone
        /// reports its own.
        /// </summary>
        public double GetDevicePixelWidth() => 1080;
        public double GetDevicePixelHeight() => 1920;
        public string GetOSVersionNumber() => "10";

        public Task OpenAsync(Uri uri)
        {
            Phone.Print("[browser] " + uri);
            return Task.CompletedTask;
        }
    }

    public class PhoneVersion : IAppVersionAndBuild
    {
        public string GetVersionNumber() => "2.0.0";
        public string GetBuildNumber() => "1";
    }

    public class PhoneBluetooth : IBluetoothState
    {
        public bool On = true;
        public bool IsBluetoothOn() => On;
        public bool IsBluetoothOff() => !On;
        public bool TurnBluetoothOn() { On = true; return true; }
        public bool TurnBluetoothOff() { On = false; return true; }
        public void AddChangeLocalBdAddr() => Phone.Print("[bluetooth] settings to add or change this phone's address opened");
    }

    public class PhoneBrightness : IBrightnessService
    {
        float brightness = 0.5f;
        public void SetBrightness(float factor) { brightness = factor; Phone.Print("[screen] brightness " + factor.ToString(CultureInfo.InvariantCulture)); }
        public float GetBrightness() => brightness;
    }

    public class PhoneDiscovery : IDiscoveryHelper
    {
        public void DiscoverAndPair()
        {
            // The scanner in pairing mode: the first one not yet connected.
            var scanner = SimulatedScanners.All.FirstOrDefault(s => !s.Connected);
            if (scanner == null) return;
            Phone.Print("[bluetooth] paired " + scanner.Name);
            SimulatedScanners.Connect(scanner);
        }
    }

    public class PhoneNaturalPairing : INaturalPairing
    {
        public bool Enabled;
        public void EnableNaturalPairing() { Enabled = true; Phone.Print("[pairing] natural pairing on"); }
        public void DisableNaturalPairing() { Enabled = false; Phone.Print("[pairing] natural pairing off"); }
    }

    public class PhonePrint : IPrintService
    {
        public void Share(string uri, bool isLocal) => Phone.Print("[share] " + uri + (isLocal ? " (local)" : ""));
    }
}
