/*
 * Starts Bluetooth discovery and pairing through the platform IDiscoveryHelper service.
 */
using System;
using Xamarin.Forms;
using companion_xamarin.Helpers;

namespace companion_xamarin.Helpers
{
    public static class DiscoveryHelper
    {

        public static void DiscoverAndPair()
        {
            // On iOS this throws NotImplementedException, so shared code that calls it must check
            // the platform or catch the exception.
            if (Device.RuntimePlatform == Device.iOS)
            {
                App.DebugPrint("DiscoverAndPair() was called on iOS, but is not implented!");
                throw new NotImplementedException("DiscoverAndPair() is not available on iOS.");
            }
            else
            {
                App.DebugPrint("Calling DiscoverAndPair() from DependencyService.");
                DependencyService.Get<IDiscoveryHelper>().DiscoverAndPair();
            }
        }
    }
}
