/*
 * Backs a help screen for one scanner with three commands: a replacement page opened in the
 * external browser, a troubleshooting page shown in an in-app web view, and a contact alert. The
 * two web actions follow one pattern. They do nothing unless a device with a Bluetooth address is
 * selected, and they check connectivity through the injected essentials wrapper. When offline,
 * they show the same warning instead of navigating. The navigation passed to the constructor is
 * used to push the web view or pop this screen.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using companion_xamarin.Models;
using companion_xamarin.Resources;
using companion_xamarin.Services;
using companion_xamarin.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Device = companion_xamarin.Models.Device;

namespace companion_xamarin.ViewModels
{
    public class DeviceIssuesViewModel : BaseViewModel
    {
        private Device _selectedDevice;
        private IXamarinEssentials _essentials;

        public DeviceIssuesViewModel(INavigation navigation, Device selectedDevice, IXamarinEssentials essentials)
        {
            // Each command wraps an async method in an async lambda, so Execute returns at the
            // first await rather than when the work completes.
            DeviceReplacementCommand = new Command(async () => await ShowSocketCare());
            ScannerTroubleshootingCommand = new Command(async () => await ShowScannerTroubleshooting());
            ContactSupportCommand = new Command(async () => await ShowContactDialog());

            Navigation = navigation;
            _selectedDevice = selectedDevice;
            _essentials = essentials;
        }

        public ICommand DeviceReplacementCommand { get; protected set; }
        public ICommand ContactSupportCommand { get; protected set; }
        public ICommand ScannerTroubleshootingCommand { get; protected set; }

        public INavigation Navigation;

        public Device SelectedDevice
        {
            get => _selectedDevice;
            set
            {
                _selectedDevice = value;
                OnPropertyChanged("SelectedDevice");
            }
        }

        public async Task ShowSocketCare()
        {
            if (SelectedDevice != null && SelectedDevice.BdAddr != null)
            {
                // The address fills the first format placeholder of the localized URL template, if
                // it has one.
                var url = string.Format(AppResources.device_replacement_url, SelectedDevice.BdAddr);

                if (_essentials.IsConnectedToInternet())
                {
                    await _essentials.OpenAsync(new Uri(url));
                    // The screen is popped only after the browser call returns, so the user comes
                    // back to the previous page rather than this help screen.
                    await Navigation.PopAsync();
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert(
                        AppResources.warning_message,
                        AppResources.no_internet_connection_message,
                        AppResources.ok_message
                    );
                }
            }
        }

        public async Task ShowScannerTroubleshooting()
        {
            // An address is required here as for the replacement action, even though the URL below
            // does not use it.
            if (SelectedDevice != null && SelectedDevice.BdAddr != null)
            {
                var url = AppResources.scanner_troubleshooting_url;

                if (_essentials.IsConnectedToInternet())
                {
                    await Navigation.PushAsync(new SocketWebView(url, ""));
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert(
                        AppResources.warning_message,
                        AppResources.no_internet_connection_message,
                        AppResources.ok_message
                    );
                }
            }
        }

        public async Task ShowContactDialog()
        {
            // No connectivity check here, since the contact details come from local resources
            // shown in a plain alert.
            await Application.Current.MainPage.DisplayAlert(AppResources.contact_us_title, AppResources.contact_us_dialog, AppResources.contact_us_button);
        }
    }
}
