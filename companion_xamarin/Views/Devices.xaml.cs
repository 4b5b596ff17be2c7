/*
 * Code-behind for the devices grid. It builds a DevicesViewModel from services resolved through
 * DependencyService, binds the page to it and forwards each appearance to it.
 */
using companion_xamarin.ValueConverters;
using companion_xamarin.Helpers;
using companion_xamarin.Services;
using companion_xamarin.ViewModels;
using DLToolkit.Forms.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace companion_xamarin.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Devices : ContentPage
	{
		DevicesViewModel _devicesViewModel;
		public Devices ()
		{
			InitializeComponent ();
            this.BindingContext = _devicesViewModel = new DevicesViewModel(DependencyService.Resolve<IDevicesService>(), DependencyService.Resolve<IXamarinEssentials>());
			Title = companion_xamarin.Resources.AppResources.devices_page_title;
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			// Runs on every appearance, including returns to the page, while the constructor runs
			// once.
			_devicesViewModel.OnAppearing();
		}
	}
}
