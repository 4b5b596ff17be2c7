/*
 * Settings page code-behind that hands data binding to a view model and saves two switch choices
 * as app preferences. Each time the page appears, it shows the service controls only on Android
 * and the Bluetooth-address controls only where the OS version check asks for them.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using companion_xamarin.ViewModels;
using companion_xamarin.Helpers;
using companion_xamarin.Services;
using System.Linq;

namespace companion_xamarin.Views {

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppSettingsView : ContentPage {

        public AppSettingsView() {

            InitializeComponent();
            // The IXamarinEssentials service must already be registered with DependencyService
            // before this page is built.
            BindingContext = new AppSettingsViewModel(DependencyService.Resolve<IXamarinEssentials>());
            this.Title = companion_xamarin.Resources.AppResources.app_settings_title;
        }

        protected override void OnAppearing() {

            base.OnAppearing();
            SupportLegacyLabel.IsVisible = Device.RuntimePlatform == Device.Android;
            SupportLegacyGrid.IsVisible = Device.RuntimePlatform == Device.Android;
            SupportLegacyNoteLabel.IsVisible = Device.RuntimePlatform == Device.Android;
            LegacyMenuLabel.IsVisible = OsRequiresBdaddrEntry();
            LegacyMenuGrid.IsVisible = OsRequiresBdaddrEntry();
            LegacyPromptingLabel.IsVisible = OsRequiresBdaddrEntry();
        }

        void OnAgreementToggled(object sender, ToggledEventArgs e) {

            // bool.ToString stores the text "True" or "False", not a bool.
            DependencyService.Resolve<Services.IXamarinEssentials>().PreferencesSet(GlobalConstants.AnonymousDataAgree, e.Value.ToString());
            GlobalAppSettings.SendAnonDataEnabled = e.Value;
        }

        void OnKeepServiceToggled(object sender, ToggledEventArgs e) {

            DependencyService.Resolve<Services.IXamarinEssentials>().PreferencesSet(GlobalConstants.SupportLegacyApps, e.Value.ToString());
            GlobalAppSettings.SupportLegacyScanningApps = e.Value;
        }

        bool OsRequiresBdaddrEntry() {

            // Every platform other than iOS falls through to the version check.
            if(Device.RuntimePlatform == Device.iOS) {
                return false;
            }

            var versionParts = DependencyService.Resolve<Services.IXamarinEssentials>().GetOSVersionNumber().Split('.');

            if(versionParts.Any()) {
                return Convert.ToDouble(versionParts[0]) >= 8;
            } else {
                throw new Exception("Error: Unable to parse version string");
            }
        }
    }
}
