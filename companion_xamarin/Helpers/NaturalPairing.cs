/*
 * Logs natural pairing on and off requests and forwards them to the platform INaturalPairing
 * service; DialogHelper calls these only when running on Android.
 */
using Xamarin.Forms;
using companion_xamarin.Helpers;

namespace companion_xamarin.Helpers
{
    public static class NaturalPairing
    {

        public static void EnableNaturalPairing()
        {
            App.DebugPrint("Calling EnableNaturalPairing() from DependencyService.");
            DependencyService.Get<INaturalPairing>().EnableNaturalPairing();
        }

        public static void DisableNaturalPairing()
        {
            App.DebugPrint("Calling DisableNaturalPairing() from DependencyService.");
            DependencyService.Get<INaturalPairing>().DisableNaturalPairing();
        }
    }
}
