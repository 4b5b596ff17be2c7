/*
 * Backs the scanner detail page by merging three sources into one Device instance: the record
 * passed in, the locally stored copy, and web lookups for warranty and upgrade eligibility. Each
 * merge carries over live fields such as connection, battery level, friendly name and Guid.
 * Arrival and removal messages keep the connection state current and reread the scanner's beep and
 * vibrate settings; they are subscribed between OnViewAppearing and OnViewDisappearing. The two
 * toggle properties write those settings back to the scanner and revert if the write does not
 * succeed. The commands push pages, open links or remove the stored record.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using companion_xamarin.Helpers;
using static companion_xamarin.Helpers.NewsCorp;
using companion_xamarin.Models;
using companion_xamarin.Services;
using companion_xamarin.Validators;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using ElriZo.Capture;
using Xamarin.Essentials;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using companion_xamarin.Views;
using System.Collections.Generic;
using companion_xamarin.Services.Implementations;
using Device = companion_xamarin.Models.Device;

namespace companion_xamarin.ViewModels
{
    public class DeviceDetailsViewModel : BaseViewModel
    {

        readonly IDevicesService _devicesService;
        readonly INavigation _navigation;
        readonly IXamarinEssentials _essentials;

        /// <summary>
        /// Bound to the page. RetrieveDeviceDetailsAsync may swap it for the stored record, and
        /// after that later merges edit this same instance in place.
        /// </summary>
        private Device _selectedDevice;
        private bool _isSocketCareEligible;
        /// <summary>
        /// Live scanner handle looked up by Guid; until it is found, both toggle setters do
        /// nothing.
        /// </summary>
        CaptureHelperDevice _captureHelperDevice;
        private ObservableCollection<DeviceBase> _devices;
        public DeviceDetailsViewModel _deviceDetailsViewModel;

        /// <summary>
        /// Local copies of the scanner's vibrate and beep settings. Every write sends both, so the
        /// unchanged one is always passed alongside the new one.
        /// </summary>
        private bool _vibrate;
        private bool _beep;

        public int ImageHeight { get; set; } = 30;

        /// <summary>
        /// RetrieveDeviceDetailsAsync runs synchronously up to its first await, so the stored
        /// record already replaces SelectedDevice before InitLayout and the HasBeenConnected check;
        /// the web lookups finish later without being awaited here.
        /// </summary>
        public DeviceDetailsViewModel(INavigation navigation, IDevicesService devicesService, IXamarinEssentials essentials, Device selected, ObservableCollection<DeviceBase> devices)
        {
            _selectedDevice = selected;
            _devicesService = devicesService;
            _navigation = navigation;
            _essentials = essentials;
            _devices = devices;

            RetrieveDeviceDetailsAsync();
            InitLayout();

            NavigateToRegister = new Command(
                async () => { await NavigateToRegisterWebViewAsync(); });

            NavigateSocketCare = new Command(
                async () => { await NavigateToSocketCarePageAsync(); });
            NavigateToTestCommand = new Command(
                async () => { await NavigateToTestPageAsync(); });
            NavigateToUpgradeUlrCommand = new Command(
                async () => { await NavigateToUpgradeUrlAsync(); });
            NavigateToSwitchModeCommand = new Command(
                async () => { await NavigateToSwitchModeAsync(); });
            NavigateToFindScannerCommand = new Command(
                async () => { await NavigateToFindScannerAsync(); });
            NavigateToSocketCareCommand = new Command(
                async () => { await NavigateDeviceIssuesAsync(); });
            RemoveDeviceCommand = new Command(
                async () => { await RemoveDeviceAsync(); });
            ShowDeviceDialogCommand = new Command(
                async () => { await ShowBatteryDialogAsync(); });
                
            ReConfigureAppModeCommand = new Command(
                async () => { await NavigateReconfigureAppModeAsync(); });
            // Both start false until the scanner's own settings are read.
            _beep = false;
            _vibrate = false;
            // Only a connected scanner is asked for its decode action; otherwise the toggles stay
            // inactive until an arrival message triggers the read.
            if (selected.Connected)
            {
                GetDeviceDecodeActionAsync(selected);
            }

            // A LastConnected left at default(DateTime) marks a scanner that has never connected.
            HasBeenConnected = _selectedDevice.LastConnected != default(DateTime);

        }

        public ICommand RemoveDeviceCommand { protected set; get; }
        public ICommand DeviceIssuesCommand { protected set; get; }
        public ICommand NavigateSocketCare { protected set; get; }
        public ICommand NavigateToRegister { protected set; get; }
        public ICommand NavigateToTestCommand { protected set; get; }
        public ICommand NavigateToUpgradeUlrCommand { protected set; get; }
        public ICommand NavigateToSwitchModeCommand { protected set; get; }
        public ICommand NavigateToFindScannerCommand { protected set; get; }
        public ICommand NavigateToSocketCareCommand { get; protected set; }
        public ICommand ShowDeviceDialogCommand { get; protected set; }
        public ICommand ReConfigureAppModeCommand { get; protected set; }
        public Thickness DeviceGridMargin { protected set; get; }
        public Thickness DeviceGridTitleMargin { get; protected set; }
        public Thickness DevicesMargin { get; protected set; }
        public Thickness HeaderMargin { get; protected set; }
        public Thickness ConnectedBarBottomMargin { get; protected set; }
        public int PlaceHolderColumnWidth { get; protected set; }
        public int DevicePlaceHolderWidth { get; protected set; }
        public int TopSectionHeight { get; protected set; }
        public string ScannerPlaceHolderSource { get; protected set; }

        public int WarrantyRowHeight { get; set; }
        public bool IsSmallerScreen { get; set; }

        public Device SelectedDevice
        {
            get { return _selectedDevice; }
            set
            {
                _selectedDevice = value;
                OnPropertyChanged("SelectedDevice");
            }
        }

        public bool IsSocketCareEligible
        {
            get { return _isSocketCareEligible; }
            set
            {
                // Notifies only on an actual change.
                if (_isSocketCareEligible != value)
                {
                    _isSocketCareEligible = value;
                    OnPropertyChanged("IsSocketCareEligible");
                }
            }
        }

        public string LastConnectedString
        {
            // A never-connected scanner, with LastConnected at default(DateTime), shows an empty
            // string instead of a formatted date.
            get { return SelectedDevice.LastConnected != default(DateTime) ? DateHelper.GetFormattedDate(SelectedDevice.LastConnected) : ""; }
        }

        public bool HasBeenConnected { get; set; }

        public bool IsVibrateOn
        {
            get => _vibrate;
            set
            {
                // Ignored when the value is unchanged or no scanner handle exists yet, so the
                // switch cannot change before the scanner is reachable.
                if (_vibrate != value && _captureHelperDevice != null)
                {
                    Xamarin.Forms.Device.InvokeOnMainThreadAsync(() =>
                    {
                        // The field is set before the write so the getter reflects the request at
                        // once. On an unsuccessful result it flips back, and the notification
                        // fires in both cases so the switch shows the final state.
                        _vibrate = value;
                        // Sends the current beep setting with the new vibrate value; the middle
                        // argument is always true.
                        _captureHelperDevice.SetDecodeActionAsync(_beep, true, value).ContinueWith(res =>
                        {
                            if (!res.Result.IsSuccessful())
                            {
                                _vibrate = !value;
                            }
                            OnPropertyChanged("IsVibrateOn");
                        });
                    });
                }
            }
        }

        public bool IsBeepOn
        {
            get => _beep;
            set
            {
                // Mirrors IsVibrateOn: the new beep value goes out with the stored vibrate
                // setting, and an unsuccessful write restores the previous value.
                if (_beep != value && _captureHelperDevice != null)
                {
                    Xamarin.Forms.Device.InvokeOnMainThreadAsync(() =>
                    {
                        _beep = value;
                        _captureHelperDevice.SetDecodeActionAsync(value, true, _vibrate).ContinueWith(res =>
                        {
                            if (!res.Result.IsSuccessful())
                            {
                                _beep = !value;
                            }
                            OnPropertyChanged("IsBeepOn");
                        });
                    });
                }
            }
        }

        /// <summary>
        /// Subscriptions start here and stop in OnViewDisappearing, so arrival and removal messages
        /// only update the page while it is shown.
        /// </summary>
        public void OnViewAppearing()
        {
            StartSubscriptions();

            if (_selectedDevice != null)
            {
                // Marks the device connected if any capture device has the same Bluetooth address;
                // with no match, Connected is left as it was rather than cleared.
                foreach (var device in App.captureHelper.GetDevicesList())
                {
                    if (device.BluetoothAddress == _selectedDevice.BdAddr)
                    {
                        _selectedDevice.Connected = true;
                        break;
                    }
                }
            }
        }

        public void OnViewDisappearing() 
        {
            // When legacy scanning apps are supported, the device is marked disconnected on
            // leaving, and OnViewAppearing sets it back if the scanner is still in the capture
            // list.
            if (GlobalAppSettings.SupportLegacyScanningApps)
            {
                _selectedDevice.Connected = false;
            }
            StopSubscriptions();
        }

        private void InitLayout()
        {
            // Tablets get wider side margins and placeholder columns; phones get tight margins and
            // a taller warranty row.
            if (GlobalValidator.IsTablet())
            {
                DeviceGridMargin = new Thickness(60, 0, 60, 0);
                DeviceGridTitleMargin = new Thickness(60, 40, 0, 0);
                DevicesMargin = new Thickness(70, 20, 70, 0);
                HeaderMargin = new Thickness(70, 20, 70, 0);
                ConnectedBarBottomMargin = new Thickness(0, 10, 0, 0);
                DevicePlaceHolderWidth = 150;
                TopSectionHeight = 250;
                PlaceHolderColumnWidth = 100;
                WarrantyRowHeight = 60;
            }
            else
            {
                DeviceGridMargin = new Thickness(0, 0, 0, 0);
                DeviceGridTitleMargin = new Thickness(5, 40, 0, 0);
                DevicesMargin = new Thickness(0, 0, 0, 0);
                HeaderMargin = new Thickness(5, 0, 5, 0);
                ConnectedBarBottomMargin = new Thickness(0, -8, 0, 0);
                DevicePlaceHolderWidth = 120;
                TopSectionHeight = 250;
                PlaceHolderColumnWidth = 70;
                WarrantyRowHeight = 70;
            }

            if (SelectedDevice != null)
            {
                // The compact layout applies only when the screen is small and the scanner is
                // connected.
                IsSmallerScreen = ValidateIfSmallerScreen() && SelectedDevice.Connected;
            }

            // Chooses the scanner image, and throws if no device was passed in.
            ValidateConnectionStatus();
        }

        private void StartSubscriptions()
        {
            // Subscribing with this as the key lets StopSubscriptions remove exactly these
            // handlers.
            DeviceArrival.Subscribe(this, (device) =>
            {
                OnDeviceArrived(device.DeviceName, device.BatteryLevel, device.BluetoothAddress, device.DeviceGuid);
            });

            DeviceRemoval.Subscribe(this, (device) =>
            {
                OnDeviceRemoved(device.DeviceName, device.DeviceBluetoothAddress);
            });
        }

        private void StopSubscriptions()
        {

            DeviceArrival.Unsubscribe(this);

            DeviceRemoval.Unsubscribe(this);
        }

        private CaptureHelperDevice GetCaptureHelperDeviceFromSelectedDevice(Device selectedDevice)
        {
            // Matches on Guid, not Bluetooth address. Returns null when no capture device has that
            // Guid, for example before an arrival message supplies the current Guid.
            return App.captureHelper.GetDevicesList().Find(device => device.GetDeviceInfo().Guid == selectedDevice.Guid);
        }

        private async Task GetDeviceDecodeActionAsync(Device selectedDevice)
        {
            CaptureHelperDevice.DecodeActionResult result;

            // Caches the handle the toggle setters need; it stays null when no match is found.
            _captureHelperDevice = GetCaptureHelperDeviceFromSelectedDevice(selectedDevice);
            if (_captureHelperDevice != null)
            {
                result = await _captureHelperDevice.GetDecodeActionAsync();

                if (result.IsSuccessful())
                {
                    // The fields take the values read, on the main thread, and the page is
                    // notified; nothing is written back to the scanner.
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                    {
                        _beep = result.Beep;
                        _vibrate = result.Rumble;
                        OnPropertyChanged("IsBeepOn");
                        OnPropertyChanged("IsVibrateOn");
                    });
                }
            }
        }

        private void OnDeviceArrived(string deviceName, int BatteryLevel, string BluetoothAddress, string Guid)
        {
            // All handling runs on the main thread because it changes bound properties.
            Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
            {
                var device = _devicesService.GetDeviceFromDatabase(BluetoothAddress);
                // Addresses with no stored record are ignored, even when they match the shown
                // device.
                if (device != null)
                {
                    device.Connected = true;
                    if (SelectedDevice.BdAddr == BluetoothAddress)
                    {
                        SelectedDevice.Connected = true;
                        SelectedDevice.BatteryLevel = BatteryLevel;
                        SelectedDevice.Guid = Guid;
                        // The Guid is refreshed first because the decode-action lookup matches
                        // capture devices by Guid.
                        await GetDeviceDecodeActionAsync(SelectedDevice);
                    }
                }
            });
        }

        private void OnDeviceRemoved(string deviceName, string BluetoothAddress)
        {
            // Clears the connection flag on the stored copy and, when the address is the shown
            // device's, on the shown device; battery level and toggles are left as they were.
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
            {
                var device = _devicesService.GetDeviceFromDatabase(BluetoothAddress);
                if (device != null)
                {
                    device.Connected = false;
                    if (SelectedDevice.BdAddr == BluetoothAddress && SelectedDevice.Connected)
                    {
                        SelectedDevice.Connected = false;
                    }
                }
            });
        }

        private async Task NavigateToSocketCarePageAsync()
        {
            App.PostAnalytics("Buy SocketCare");
            // The serial number is placed into the purchase URL template from resources.
            var url = string.Format(Resources.AppResources.socket_care_web_url, SelectedDevice.SerialNumber);
            await _navigation.PushAsync(new SocketWebView(url, "")); 
        }

        private bool ValidateIfSmallerScreen()
        {
            double width = _essentials.GetDevicePixelWidth();
            double height = _essentials.GetDevicePixelHeight();
            
            // Both limits must hold: 640 by 1136 pixels counts as small, while 750 by 1334 and 640
            // by 1334 do not.
            return height <= 1136 && width <= 640;
        }

        private void ValidateConnectionStatus()
        {

            if (SelectedDevice != null)
            {
                ScannerPlaceHolderSource = SelectedDevice.Connected ? "connectedScanner.png" : "disconnectedScanner.png";
            }
            else
            {
                throw new NullReferenceException("Error: Selected Device is set to null");
            }
        }

        private async Task NavigateToRegisterWebViewAsync()
        {
            var parameters = new Dictionary<string, string>
            {
                {"Origin", "Device Details"}
            };

            App.PostAnalytics("Register", parameters);
            // The link carries the scanner's Bluetooth address as its query value.
            var uri = "https://support.registration.example/registration/form2.html?scanner=" + SelectedDevice.BdAddr;
            await _essentials.OpenAsync(new Uri(uri));
        }

        private async Task RetrieveDeviceDetailsAsync()
        {

            // Store Connection status and Battery level in a temporary variable
            var currentConnected = SelectedDevice.Connected;
            var currentBatteryLevel = SelectedDevice.BatteryLevel;
            var friendlyname = SelectedDevice.FriendlyName;
            var guid = SelectedDevice.Guid;

            // Live values are saved first because assigning the stored record replaces the whole
            // instance, and the passed-in values would otherwise be lost.
            var device = _devicesService.GetDeviceFromDatabase(SelectedDevice.BdAddr);

            if (device != null)
            {
                SelectedDevice = device;
                SelectedDevice.Connected = currentConnected;
                SelectedDevice.BatteryLevel = currentBatteryLevel;
                SelectedDevice.FriendlyName = friendlyname;
                SelectedDevice.Guid = guid;
            }
            try
            {
                // Web data is requested by Bluetooth address, and its serial number and SKU then feed
                // the upgradability query, so the two calls must run in this order.
                Device newDevice = await _devicesService.GetDeviceWebResourceAsync(new GetDeviceRequest
                {
                    BluetoothAddress = _selectedDevice.BdAddr
                });

                UpgradabilityResponse response = await _devicesService.GetDeviceUpgradabilityStatusAsync(new GetDeviceUpgradability
                {
                    SerialNumber = newDevice.SerialNumber,
                    Sku =  newDevice.Sku
                });

                newDevice.IsUpgradeable = response.UpgradeEligible;
                // Copies the local last-connected time onto the web result, so
                // UpdateCurrentDeviceDetails writes it back unchanged instead of taking the web value.
                newDevice.LastConnected = SelectedDevice.LastConnected;
                UpdateCurrentDeviceDetails(newDevice);
                // Broadcasts the merged web record so other listeners can refresh; the shown device is
                // already updated by then.
                new DeviceUpdated { Device = newDevice }.Post(this);
            }
            catch (Exception e)
            {
                // A lookup that fails or finds no record, e.g. offline, leaves the stored details
                // shown and tells the user so.
                App.DebugPrint(e.Message, "COMPANION2");
                await Application.Current.MainPage.DisplayAlert(Resources.AppResources.warning_message,
                    Resources.AppResources.internet_connection_dialog_text, Resources.AppResources.ok_message);
            }
        }

        /// <summary>
        /// Updates SelectedDevice field by field instead of replacing it, so existing bindings keep
        /// pointing at the same object.
        /// </summary>
        private void UpdateCurrentDeviceDetails(Device device)
        {
            var currentConnected = SelectedDevice.Connected;
            var currentBatteryLevel = SelectedDevice.BatteryLevel;
            // A non-empty local friendly name wins; an empty or null one falls back to the web
            // name.
            var currentFriendlyName = string.IsNullOrEmpty(SelectedDevice.FriendlyName) ? device.FriendlyName : SelectedDevice.FriendlyName;

            if (device != null)
            {
                SelectedDevice.AssetSource = device.AssetSource;
                SelectedDevice.Description = device.Description;
                SelectedDevice.Id = device.Id;
                SelectedDevice.LastConnected = device.LastConnected;
                SelectedDevice.Name = device.Name;
                SelectedDevice.Registered = device.Registered;
                SelectedDevice.SerialNumber = device.SerialNumber;
                SelectedDevice.Sku = device.Sku;
                SelectedDevice.Type = device.Type;
                SelectedDevice.WarrantyStatus = device.WarrantyStatus;
                SelectedDevice.WarrantyStatusText = device.WarrantyStatusText;
                SelectedDevice.WarrantyType = device.WarrantyType;
                SelectedDevice.IsUpgradeable = device.IsUpgradeable;
                SelectedDevice.Connected = currentConnected;
                SelectedDevice.BatteryLevel = currentBatteryLevel;
                SelectedDevice.FriendlyName = currentFriendlyName;
                OnPropertyChanged(nameof(SelectedDevice));
                // The web record, not SelectedDevice, is what gets stored.
                _devicesService.StoreDeviceInDatabase(device);
                // Eligible only when the warranty text equals the in-warranty resource and the
                // status lacks "socketcare" in any case. For example, a status containing
                // "SOCKETCARE" gives false even when the text is in warranty.
                IsSocketCareEligible = SelectedDevice.WarrantyStatusText.Equals(Resources.AppResources.in_warranty) && !SelectedDevice.WarrantyStatus.ToLower().Contains("socketcare");
            }
            else
            {
                throw new Exception("Error: Query response null value not valid");
            }
        }


        private async Task RemoveDeviceAsync()
        {
            bool response = await Application.Current.MainPage.DisplayAlert(Resources.AppResources.remove_detail_modal_title, Resources.AppResources.remove_detail_modal_msg, Resources.AppResources.yes, Resources.AppResources.no);
            if (response)
            {
                // The page is popped only when the removal reports success; on false the user
                // stays on this page with no message.
                if (_devicesService.RemoveDeviceFromDatabase(SelectedDevice))
                {
                    await _navigation.PopAsync();
                }
            }
        }

        private async Task ShowBatteryDialogAsync()
        {
        }

        private async Task NavigateReconfigureAppModeAsync()
        {
            // On iOS the user confirms first and the answer is logged either way; only yes opens
            // the pairing wizard.
            if (GlobalValidator.CheckIfIOS())
            {
                var response = await Application.Current.MainPage.DisplayAlert(Resources.AppResources.reconfig_modal_continue,
                            Resources.AppResources.reconfig_modal_message,
                            Resources.AppResources.yes,
                            Resources.AppResources.no);

                if (response)
                {
                    var parameters = new Dictionary<string, string>
                    {
                        {"Continued", "Yes"}
                    };

                    App.PostAnalytics("Reconfigure clicked", parameters);
                    await _navigation.PushAsync(new DevicePairing(WizardType.RegularIOS, PairingOrigin.Details));
                }
                else
                {
                    var parameters = new Dictionary<string, string>
                    {
                        {"Continued", "No"}
                    };
                    App.PostAnalytics("Reconfigure clicked", parameters);
                }
            }
            else
            {
                App.PostAnalytics("Reconfigure clicked");
                await _navigation.PushAsync(new DeviceSelectionView(_devices));
                // After the push, the page at index 1 is removed. If the stack was root, details,
                // and selection is pushed, the details page goes and Back from selection returns
                // to root.
                _navigation.RemovePage(_navigation.NavigationStack[1]);
            }
        }

        private async Task NavigateToTestPageAsync()
        {
            // DialogHelper is given this page's navigation before the dialog is pushed.
            DialogHelper.SetNavigationStack(_navigation);
            await _navigation.PushAsync(new Dialog(DialogHelper.GenerateTestDialog(), null));
        }

        private async Task NavigateToUpgradeUrlAsync()
        {
            var url = string.Format(Resources.AppResources.upgrade_page_url, SelectedDevice.SerialNumber);
            // Opens the upgrade page through the injected Essentials wrapper, with the serial
            // number in its URL template.
            await _essentials.OpenAsync(new Uri(url));
        }

        private async Task NavigateToSwitchModeAsync()
        {
            await _navigation.PushAsync(new SwitchMode());
        }

        private async Task NavigateToFindScannerAsync()
        {
            DialogHelper.SetNavigationStack(_navigation);
            // The find dialog gets a callback that runs DialogHelper.FindMeRoutine, whereas the
            // test dialog passes null.
            await _navigation.PushAsync(new Dialog(DialogHelper.GenerateFindMeDialog(), () =>
            {
                DialogHelper.FindMeRoutine();
            }));
        }

        private async Task NavigateDeviceIssuesAsync()
        {
            App.PostAnalytics("Device issues clicked");
            // The issues page receives the shown device instance.
            await _navigation.PushAsync(new DeviceIssues(SelectedDevice));
        }
    }
}
