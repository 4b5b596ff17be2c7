/*
 * Two app-wide mutable flags, both false until some code sets them.
 */
namespace companion_xamarin.Helpers
{
    public static class GlobalAppSettings
    {
        public static bool SendAnonDataEnabled;
        public static bool SupportLegacyScanningApps;
    }
}
