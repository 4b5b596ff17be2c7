/*
 * Shared display constants: bar and button colors, font sizes, and three string keys whose values
 * equal their names. Colors are kept as hex strings for Color.FromHex at the use site, except
 * DialogButtonBackgroundColor, which is already a Color built from the same hex as
 * StandardBlueColor.
 */
using Xamarin.Forms;

namespace companion_xamarin.Helpers
{
   public class GlobalConstants
    {
        /// <summary>
        /// All members are static, so instances carry no state.
        /// </summary>
        public GlobalConstants() {}

        public static readonly string BarBackgroundColor = "#0089D1";

        public static readonly int DialogConnectedFontSize = 18;

        public static readonly int DevicePairingTextFontSize = 15;

        public static readonly int DevicePairingTitleFontSize = 20;

        public static readonly string FeedbackButtonBackgroundColor = "#4287f5";

        public static readonly Color DialogButtonBackgroundColor = Color.FromHex("#448DDF");

        public static readonly string StandardBlueColor = "#448DDF";

        public static readonly int DeviceTextDefaultFontSize = 12;

        public static readonly int DeviceTextHighDefaultFontSize = 18;

        public static readonly int SocketCareDefaultFontSize = 20;

        public static readonly string AnonymousDataAgree = "AnonymousDataAgree";

        public static readonly string SupportLegacyApps = "SupportLegacyApps";

        public static readonly string FirstDeviceInMemory = "FirstDeviceInMemory";
    }
}
