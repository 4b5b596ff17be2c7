/*
 * Code-behind for the device-issues page that sets its localized title and binds it to a view
 * model built from this page's navigation, the chosen device and a resolved service.
 */
using companion_xamarin.Helpers;
using companion_xamarin.Services;
using companion_xamarin.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace companion_xamarin.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeviceIssues : ContentPage
    { 
        public DeviceIssues(Models.Device selectedDevice)
        {
            InitializeComponent();
            Title = companion_xamarin.Resources.AppResources.socket_care_title_page;
            // The XAML buttons bind their commands to this view model's troubleshooting, support
            // and replacement commands.
            BindingContext = new DeviceIssuesViewModel(Navigation, selectedDevice, DependencyService.Resolve<IXamarinEssentials>());
        }
    }
}
