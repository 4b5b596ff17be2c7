/*
 * Backs the My devices grid: the stored scanners followed by the add-new-device entry. Device
 * arrival, removal, added, updated and manually-added messages keep the list and the store
 * current. Tapping a scanner opens its details; tapping the add entry opens device selection.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using companion_xamarin.ExtensionMethods;
using companion_xamarin.Helpers;
using companion_xamarin.Models;
using companion_xamarin.Services;
using companion_xamarin.Validators;
using companion_xamarin.Views;
using Xamarin.Forms;
using static companion_xamarin.Helpers.NewsCorp;
using Device = companion_xamarin.Models.Device;

namespace companion_xamarin.ViewModels
{
    public class DevicesViewModel : BaseViewModel
    {
        readonly IDevicesService _devicesService;
        readonly IXamarinEssentials _essentials;
        DeviceBase _selectedDevice;

        public DevicesViewModel(IDevicesService devicesService, IXamarinEssentials essentials)
        {
            _devicesService = devicesService;
            _essentials = essentials;
            // The add entry starts as the only item and stays last, because AddOrUpdate inserts
            // new scanners at Count - 1.
            Devices = new ObservableCollection<DeviceBase> { new AddDevice() };
            // This is the number of grid columns: four on a tablet and two on a phone.
            DevicesPerRow = GlobalValidator.IsTablet() ? 4 : 2;
            DevicesStackMargin = GlobalValidator.IsTablet() ? new Thickness(60, 20) : new Thickness(10, 20);
            NavigateToDetailCommand = new Command<DeviceBase>(async device => await NavigateToDetailAsync(device));

            // Messages may arrive off the UI thread, so every change to the bound collection is
            // marshalled onto the main thread.
            DeviceArrival.Subscribe(this, a => Xamarin.Forms.Device.BeginInvokeOnMainThread(() => OnDeviceArrival(a)));
            // A removal only marks the scanner disconnected; its entry stays in the list and in
            // storage.
            DeviceRemoval.Subscribe(this, r => Xamarin.Forms.Device.BeginInvokeOnMainThread(() => SetConnected(r.DeviceBluetoothAddress, false)));
            // Added, manually added and updated messages all go through AddOrUpdate, which also
            // writes the record to storage.
            DeviceAdded.Subscribe(this, a => Xamarin.Forms.Device.BeginInvokeOnMainThread(() => AddOrUpdate(a.Device)));
            DeviceManuallyAdded.Subscribe(this, a => Xamarin.Forms.Device.BeginInvokeOnMainThread(() => AddOrUpdate(a.Device)));
            DeviceUpdated.Subscribe(this, a => Xamarin.Forms.Device.BeginInvokeOnMainThread(() => AddOrUpdate(a.Device)));
            // The navigation runs on the main thread because it pops and pushes pages.
            DeviceDetailsNavigation.Subscribe(this, _ => Xamarin.Forms.Device.BeginInvokeOnMainThread(async () => await OpenPairedDeviceAsync()));
        }

        public ObservableCollection<DeviceBase> Devices { get; }
        public int DevicesPerRow { get; }
        public Thickness DevicesStackMargin { get; }
        public ICommand NavigateToDetailCommand { get; }

        public DeviceBase SelectedDevice
        {
            get => _selectedDevice;
            // The change is raised on every set, even when the same item is set again.
            set { _selectedDevice = value; OnPropertyChanged(nameof(SelectedDevice)); }
        }

        /// <summary>Reloads the stored scanners, keeping the live connection state and battery of those already listed.</summary>
        public async void OnAppearing()
        {
            // Stored records carry no live state, so connection and battery are copied from the
            // entry already shown before that entry is replaced.
            foreach (var stored in await _devicesService.GetAllDevicesAsync())
            {
                if (Devices.FindDeviceByBluetoothAddress(stored.BdAddr, out var listed))
                {
                    stored.Connected = listed.Connected;
                    stored.BatteryLevel = listed.BatteryLevel;
                }
                // store is false because the record has just been read from storage.
                AddOrUpdate(stored, store: false);
            }
            // OfType skips the add entry. ToList takes a snapshot first, so removing items does
            // not disturb the enumeration; scanners no longer in storage leave the grid.
            foreach (var gone in Devices.OfType<Device>().Where(d => _devicesService.GetDeviceFromDatabase(d.BdAddr) == null).ToList())
                Devices.Remove(gone);
        }

        void OnDeviceArrival(DeviceArrival arrival)
        {
            // Arrivals of scanners that are not listed are ignored; only known scanners are
            // updated and stored.
            if (Devices.FindDeviceByBluetoothAddress(arrival.BluetoothAddress, out var listed))
            {
                listed.Connected = true;
                listed.BatteryLevel = arrival.BatteryLevel;
                listed.Guid = arrival.DeviceGuid;
                listed.LastConnected = System.DateTime.Now;
                // The new Guid and connection time are written back, so they outlast the session.
                _devicesService.StoreDeviceInDatabase(listed);
            }
        }

        void SetConnected(string bdAddr, bool connected)
        {
            if (Devices.FindDeviceByBluetoothAddress(bdAddr, out var listed))
                listed.Connected = connected;
        }

        void AddOrUpdate(Device device, bool store = true)
        {
            // A null device or one without an address is ignored.
            if (device?.BdAddr == null) return;
            // A record built from a message or the web carries no live state: the capture list has it.
            var live = App.captureHelper?.GetDevicesList().Find(d => d.BluetoothAddress == device.BdAddr);
            // Without a live match, Connected keeps whatever the record already holds, such as the
            // state copied in OnAppearing.
            if (live != null)
            {
                device.Connected = true;
                device.Guid = live.GetDeviceInfo().Guid;
            }
            if (Devices.FindDeviceByBluetoothAddress(device.BdAddr, out var listed))
            {
                // A battery level of 0 counts as unknown. For example, a record with 0 replacing a
                // listed scanner at 80 keeps 80.
                if (device.BatteryLevel == 0)
                    device.BatteryLevel = listed.BatteryLevel;
                // The entry is replaced at the same index, so the scanner keeps its place in the
                // grid.
                Devices[Devices.IndexOf(listed)] = device;
            }
            else
                Devices.Insert(Devices.Count - 1, device);
            if (store)
                _devicesService.StoreDeviceInDatabase(device);
        }

        /// <summary>The connected dialog's done button: back to My devices, then the paired scanner's details.</summary>
        async Task OpenPairedDeviceAsync()
        {
            // The app returns to the root first, so the details page opens on top of My devices.
            await Application.Current.MainPage.Navigation.PopToRootAsync();
            // The address comes from the pairing dialog. If no listed scanner matches, the app
            // stays on the root page.
            if (Devices.FindDeviceByBluetoothAddress(DialogHelper.DeviceAddress, out var paired))
                await NavigateToDetailAsync(paired);
        }

        async Task NavigateToDetailAsync(DeviceBase device)
        {
            var navigation = Application.Current.MainPage.Navigation;
            // A scanner opens its details and the add entry opens device selection; both pages get
            // the shared Devices collection.
            if (device is Device scanner)
                await navigation.PushAsync(new DeviceDetails(scanner, Devices));
            else
                await navigation.PushAsync(new DeviceSelectionView(Devices));
        }
    }
}
