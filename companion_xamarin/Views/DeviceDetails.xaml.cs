/*
 * Builds a view model from the page's navigation, two services resolved through DependencyService,
 * the selected device and the shared device collection, then makes it the binding context for the
 * XAML. The page's appear and disappear events are forwarded to that same view model.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using companion_xamarin.Models;
using System.Collections.ObjectModel;
using companion_xamarin.Services;
using companion_xamarin.ViewModels;

namespace companion_xamarin.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeviceDetails : ContentPage
    {
        readonly DeviceDetailsViewModel _deviceDetailsViewModel;

        public DeviceDetails(Models.Device selected, ObservableCollection<DeviceBase> devices)
        {
            InitializeComponent();

            // The instance is stored in the field as well, so the lifecycle overrides below reach
            // the exact object the XAML bindings read from.
            BindingContext = _deviceDetailsViewModel = new DeviceDetailsViewModel(
                Navigation,
                DependencyService.Resolve<IDevicesService>(),
                DependencyService.Resolve<IXamarinEssentials>(),
                selected,
                devices);

            Title = companion_xamarin.Resources.AppResources.devices_details_page_title;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            _deviceDetailsViewModel.OnViewAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            _deviceDetailsViewModel.OnViewDisappearing();
        }
    }
}
