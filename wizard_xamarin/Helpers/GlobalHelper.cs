/*
 * Thin wrappers over Xamarin.Forms Device and Xamarin.Essentials DeviceDisplay that report the
 * platform, the idiom and the main display size.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace wizard_xamarin.Helpers
{
    public static class GlobalHelper
    {
        public static bool CheckIfIOS()
        {
            return Device.RuntimePlatform == Device.iOS;
        }

        public static bool IsTablet()
        {
            return Device.Idiom == TargetIdiom.Tablet;
        }

        public static bool IsPhone()
        {
            return Device.Idiom == TargetIdiom.Phone;
        }

        public static double GetDeviceHeight()
        {
            // Any exception from the display query returns 0 instead of propagating, so callers
            // must read 0 as an unknown size; MainDisplayInfo reports pixels.
            try
            {
                var mainDisplayInfo = DeviceDisplay.MainDisplayInfo;
                return mainDisplayInfo.Height;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        public static double GetDeviceWidth()
        {
            // Same fallback as GetDeviceHeight: 0 on any exception.
            try
            {
                var mainDisplayInfo = DeviceDisplay.MainDisplayInfo;
                return mainDisplayInfo.Width;
            }
            catch (Exception)
            {
                return 0;
            }
        }
    }
}
