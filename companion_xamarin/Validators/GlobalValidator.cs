/*
 * Platform and idiom checks shared by the view models and pairing helpers.
 */
using Xamarin.Forms;

namespace companion_xamarin.Validators
{
    public static class GlobalValidator
    {
        public static bool IsTablet() => Device.Idiom == TargetIdiom.Tablet;

        public static bool CheckIfIOS() => Device.RuntimePlatform == Device.iOS;
    }
}
