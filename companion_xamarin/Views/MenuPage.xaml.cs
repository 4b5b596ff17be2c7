/*
 * Loads the compiled menu layout, then sets the page title and shows the platform-reported version
 * number in the bottom label.
 */
using companion_xamarin.Helpers;
using companion_xamarin.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace companion_xamarin.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuPage : ContentPage
    {
        public MenuPage()
        {
            InitializeComponent();

            Title = AppResources.my_devices_page_title;

            // Must run after InitializeComponent, which creates lblVersionNumber.
            lblVersionNumber.Text = "Version " + DependencyService.Get<IAppVersionAndBuild>().GetVersionNumber();
        }
    }
}
