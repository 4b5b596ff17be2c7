/*
 * Drives the add-scanner screen in two ways. One is typing a Bluetooth address: it is checked for
 * connectivity, format and duplicates against the shared device collection, then looked up through
 * the devices service. The other is picking a product family, which routes to a pairing wizard or
 * model selection. ValidateBluetoothAddress sets alert fields that AddManualDeviceAsync reads
 * right after, so the two must run in that order. A waiting dialog is pushed before validation and
 * removed either by a pop on failure or by a pop to root when the lookup returns a device or
 * fails. Margins are set once by device type and again by the public orientation methods.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using companion_xamarin.ExtensionMethods;
using companion_xamarin.Helpers;
using static companion_xamarin.Helpers.NewsCorp;
using companion_xamarin.Models;
using companion_xamarin.Resources;
using companion_xamarin.Services;
using companion_xamarin.Validators;
using companion_xamarin.Views;
using companion_xamarin.Views.Controls;
using ElriZo.Capture;
using Xamarin.Essentials;
using Xamarin.Forms;
using Math = System.Math;

namespace companion_xamarin.ViewModels
{
    public class DeviceSelectionViewModel : BaseViewModel
    {
        private readonly IDevicesService _devicesService;
        private readonly IXamarinEssentials _essentials;

        private string _entryTextLabel;
        private double _imageHeight;
        private Thickness _topMargin;
        private Thickness _margin;
        private Thickness _devicesMargin;
        private Thickness _bottomMargin;
        /// <summary>
        /// Re-entry guard for the add command: it is set while a manual add is running, so repeated
        /// taps are ignored until it finishes.
        /// </summary>
        private bool addButtonTapped;

        public ICommand AddDeviceCommand { get; protected set; }
        public ICommand LaunchDevicePairingCommand { get; protected set; }
        public ICommand ExitButtonCommand { get; protected set; }
        public ICommand AddManualDeviceCommand { get; protected set; }

        /// <summary>
        /// Alert texts filled by ValidateBluetoothAddress when it rejects an address and shown by
        /// AddManualDeviceAsync; they keep the last failure's values until the next rejection.
        /// </summary>
        private string alertTitle = "";
        private string alertMessage = "";
        private string alertCancel = "";

        public DeviceSelectionViewModel(IDevicesService devicesService, IXamarinEssentials essentials,
            ObservableCollection<DeviceBase> devices)
        {
            _devicesService = devicesService;
            _essentials = essentials;

            EntryTextLabel = string.Empty;
            Devices = devices;

            AddManualDeviceCommand = new Command(async () => await AddManualDeviceAsync());
            ExitButtonCommand = new Command(async () => await NavigateToDevicesPageAsync());
            // The pairing command receives a DeviceSeries parameter, the same type each
            // TypeMenuItem carries in Series.
            LaunchDevicePairingCommand = new Command<DeviceSeries>(async series => await NavigateToDevicesPairingAsync(series));

            TypeSelectionList = InitTypeMenuItems();
            // Sets the initial margins and image height by device type; the orientation methods
            // later overwrite Margin.
            InitLayout();
        }

        public string EntryTextLabel
        {
            get => _entryTextLabel?.ToUpper();
            set
            {
                // Setting the same string again raises no notification.
                if (_entryTextLabel == value) return;

                // Strings over 17 characters are not stored, and neither is null, because
                // null?.Length gives null and the comparison is false. The notification below
                // still fires, so bound views re-read the kept value. Example: an 18-character
                // paste leaves the previous text in place.
                if (value?.Length <= 17)
                {
                    _entryTextLabel = value.ToUpper();
                }

                OnPropertyChanged("EntryTextLabel");
            }
        }

        public Thickness Margin
        {
            get => _margin;
            set
            {
                if (_margin != value)
                {
                    _margin = value;
                    OnPropertyChanged("Margin");
                }
            }
        }

        public Thickness TopMargin
        {
            get => _topMargin;
            set
            {
                if (_topMargin != value)
                {
                    _topMargin = value;
                    OnPropertyChanged("TopMargin");
                }
            }
        }

        public Thickness BottomMargin
        {
            get => _bottomMargin;
            set
            {
                if (_bottomMargin != value)
                {
                    _bottomMargin = value;
                    OnPropertyChanged("BottomMargin");
                }
            }
        }

        public Thickness DevicesMargin
        {
            get => _devicesMargin;
            set
            {
                if (_devicesMargin != value)
                {
                    _devicesMargin = value;
                    OnPropertyChanged("DevicesMargin");
                }
            }
        }

        public double ImageHeight
        {
            get => _imageHeight;
            set
            {
                // Changes of 0.1 or less are ignored, so going from 100 to 100.05 raises nothing
                // while going from 0 to 100 does.
                if (Math.Abs(_imageHeight - value) > 0.1)
                {
                    _imageHeight = value;
                    OnPropertyChanged("ImageHeight");
                }
            }
        }

        public ObservableCollection<TypeMenuItem> TypeSelectionList { get; set; }

        public ObservableCollection<DeviceBase> Devices { get; protected set; }

        private async Task AddManualDeviceAsync()
        {
            // A second tap while a request is in flight returns here and does nothing.
            if (addButtonTapped) return;

            addButtonTapped = true;
            var nav = Application.Current.MainPage.Navigation;

            // An empty entry clears the guard and exits before any dialog is shown.
            if (string.IsNullOrEmpty(EntryTextLabel))
            {
                addButtonTapped = false;
                return;
            }

            // The token source goes to the waiting dialog and to the web request, and it is
            // disposed once the request routine returns.
            using (var tokenSource = new CancellationTokenSource())
            {
                DialogHelper.SetNavigationStack(nav);
                // The waiting dialog is pushed before validation, so each outcome must remove it:
                // the failure branch pops it and the request routine pops to root.
                await nav.PushAsync(new Dialog(DialogHelper.GenerateWaitingForManualRequestDialog(tokenSource)));

                // Validation also fills the alert fields used in the else branch.
                if (ValidateBluetoothAddress())
                {
                    DialogHelper.SetNavigationStack(nav);
                    await SendDeviceRequestRoutineAsync(tokenSource);
                }
                else
                {
                    await nav.PopAsync();
                    // Shows whichever message the first failed check in ValidateBluetoothAddress
                    // chose.
                    await Application.Current.MainPage.DisplayAlert(alertTitle, alertMessage, alertCancel);
                }
            }

            // Clears the guard once the dialog flow ends so the add button responds again.
            addButtonTapped = false;
        }

        private async Task SendDeviceRequestRoutineAsync(CancellationTokenSource tokenSource)
        {
            var navigation = Application.Current.MainPage.Navigation;

            // These checks repeat the caller's empty check; they throw outside the try block, so
            // neither is caught below.
            if (EntryTextLabel == null)
            {
                throw new ArgumentNullException(nameof(EntryTextLabel));
            }

            if (string.IsNullOrEmpty(EntryTextLabel))
            {
                throw new Exception("Bluetooth Address can not be empty value");
            }

            try
            {
                App.DebugPrint("Calling WEBAPI from GetDeviceWebResourceAsync", "COMPANION2");

                var device = await _devicesService.GetDeviceWebResourceAsync(new GetDeviceRequest()
                {
                    BluetoothAddress = EntryTextLabel, CancellationToken = tokenSource.Token
                });

                // The stack goes back to root, which removes the waiting dialog, whatever the
                // result. When a device is returned, the DeviceManuallyAdded message is then
                // posted with this view model as sender.
                await navigation.PopToRootAsync();
                if (device != null)
                {
                    new DeviceManuallyAdded {Device = device}.Post(this);
                }
            }
            catch (OperationCanceledException ie)
            {
                // Cancellation is only logged; no navigation or alert follows.
                App.DebugPrint(ie.Message,"COMPANION2");
            }
            catch (Exception e)
            {
                // Any other failure returns to root, which removes the waiting dialog, and then
                // shows the registration error.
                await navigation.PopToRootAsync();
                App.DebugPrint(e.Message,"COMPANION2");
                await Application.Current.MainPage.DisplayAlert(AppResources.error, AppResources.device_registration_error_message,
                    AppResources.cancel);
            }
        }

        private async Task NavigateToDevicesPageAsync()
        {
            var navigation = Application.Current.MainPage.Navigation;
            await navigation.PopAsync();
        }

        private async Task NavigateToDevicesPairingAsync(DeviceSeries series)
        {
            var navigation = Application.Current.MainPage.Navigation;

            // Pairing is refused while the capture helper lists any scanner, and the user is asked
            // to disconnect first.
            if (App.captureHelper.GetDevicesList().Any())
            {
                await Application.Current.MainPage.DisplayAlert(AppResources.disconnect_scanners_title,
                    AppResources.disconnect_scanners_dialog_text, AppResources.ok_message);
                return;
            }

            // On iOS the series is ignored and every choice opens the regular iOS wizard.
            if (GlobalValidator.CheckIfIOS())
            {
                await navigation.PushAsync(new DevicePairing(WizardType.RegularIOS, PairingOrigin.Add));
                return;
            }

            // DuraScan700 and Series800 go to model selection first, while SocketScan700 and
            // Legacy open the wizard directly with the Acc and NonAcc types; any other value
            // pushes nothing.
            switch (series)
            {
                case DeviceSeries.DuraScan700:
                    await navigation.PushAsync(new ModelSelectionView(DeviceSeries.DuraScan700));
                    break;
                case DeviceSeries.Series800:
                    await navigation.PushAsync(new ModelSelectionView(DeviceSeries.Series800));
                    break;
                case DeviceSeries.SocketScan700:
                    await navigation.PushAsync(new DevicePairing(WizardType.Acc, PairingOrigin.Add));
                    break;
                case DeviceSeries.Legacy:
                    await navigation.PushAsync(new DevicePairing(WizardType.NonAcc, PairingOrigin.Add));
                    break;
            }
        }

        private ObservableCollection<TypeMenuItem> InitTypeMenuItems()
        {
            // Four entries in display order, each pairing an image name and a localized label with
            // a DeviceSeries value.
            return new ObservableCollection<TypeMenuItem>
            {
                new TypeMenuItem
                {
                    ImageSource = "socketScan700",
                    Text = AppResources.device_selection_option_1,
                    Series = DeviceSeries.SocketScan700,
                },
                new TypeMenuItem
                {
                    ImageSource = "duraScan700",
                    Text = AppResources.device_selection_option_2,
                    Series = DeviceSeries.DuraScan700,
                },
                new TypeMenuItem
                {
                    ImageSource = "socketScan800",
                    Text = AppResources.device_selection_option_3,
                    Series = DeviceSeries.Series800,
                },
                new TypeMenuItem
                {
                    ImageSource = "discontinuedScanner",
                    Text = AppResources.device_selection_option_4,
                    Series = DeviceSeries.Legacy,
                }
            };
        }

        /// <summary>
        /// The checks run in a fixed order and stop at the first failure: connectivity, then
        /// address format via BTHelper, then whether Devices already holds the address. Each
        /// failure sets the three alert fields, and success leaves them unchanged.
        /// </summary>
        public bool ValidateBluetoothAddress()
        {
            var address = EntryTextLabel;
            var internet = _essentials.IsConnectedToInternet();

            if (!internet)
            {
                alertTitle = AppResources.internet_dialog_title;
                alertMessage = AppResources.internet_connection_dialog_text;
                alertCancel = AppResources.existing_dialog_button_text;

                return false;
            }

            if (!BTHelper.IsBlueToothAddressTextValid(address))
            {
                alertTitle = AppResources.hexadecimal_dialog_title;
                alertMessage = AppResources.hexadecimal_dialog_text;
                alertCancel = AppResources.ok_message;

                return false;
            }

            if (Devices.FindDeviceByBluetoothAddress(EntryTextLabel, out _))
            {
                alertTitle = AppResources.existing_dialog_title;
                alertMessage = AppResources.existing_dialog_text;
                alertCancel = AppResources.existing_dialog_button_text;
                return false;
            }

            return true;
        }

        private void InitLayout()
        {
            // Tablets keep ImageHeight at its default of 0, while phones set it to 100.
            if (GlobalValidator.IsTablet())
            {
                Margin = new Thickness(160, 40, 160, 0);
                DevicesMargin = new Thickness(0, 20, 0, 0);
                return;
            }

            ImageHeight = 100;
            Margin = new Thickness(20, 0, 20, 0);
            DevicesMargin = new Thickness(0, 10, 0, 5);
        }

        public void SetupLandscapeLayout()
        {
            var landscapeMargin = GetLandscapeMargin();

            // On tablets the margin is 15 percent of the pixel width, so 2000 pixels gives 300;
            // phones ignore the computed value and use 20.
            var margin = GlobalValidator.IsTablet() ? landscapeMargin : 20;
            Margin = new Thickness(margin, 0);

            var extraMargin = GlobalValidator.IsTablet() ? 20 : 10;
            // The right edge uses the smaller extra margin, 20 on tablets and 10 on phones, rather
            // than the side margin.
            TopMargin = new Thickness(margin, 35, extraMargin, 0);
            BottomMargin = new Thickness(margin, 0, margin, 20);
        }

        public void SetupPortraitLayout()
        {
            var portraitMargin = GetPortraitMargin();

            // Tablets use 11 percent of the pixel width here, so 2000 pixels gives 220; phones
            // again use a fixed 20.
            var margin = GlobalValidator.IsTablet() ? portraitMargin : 20;
            Margin = new Thickness(margin, 0);

            // Portrait adds more top space than landscape's fixed 35: 50 on tablets and 40 on
            // phones.
            var extraTopMargin = GlobalValidator.IsTablet() ? 50 : 40;
            var extraMargin = GlobalValidator.IsTablet() ? 20 : 10;
            TopMargin = new Thickness(margin, extraTopMargin, extraMargin, 0);

            BottomMargin = new Thickness(margin, 0, margin, 20);
        }

        private double GetLandscapeMargin()
        {
            // The pixel width from the essentials wrapper is scaled by a factor chosen by device
            // type; SetupLandscapeLayout uses the result only on tablets.
            var pixelWidth = _essentials.GetDevicePixelWidth();

            var factor = GlobalValidator.IsTablet() ? 0.15 : 0.05;
            var landscapeMargin = pixelWidth * factor;

            return landscapeMargin;
        }

        private double GetPortraitMargin()
        {
            var pixelWidth = _essentials.GetDevicePixelWidth();

            // The phone factor of 0.02 is computed, but SetupPortraitLayout replaces phone margins
            // with 20.
            var factor = GlobalValidator.IsTablet() ? 0.11 : 0.02;
            var portraitMargin = pixelWidth * factor;

            return portraitMargin;
        }
    }
}
