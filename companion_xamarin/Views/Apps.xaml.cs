/*
 * Builds the page from its compiled XAML, then hands a view model this page's navigation and the
 * resolved essentials service to drive the card taps and spacing.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using companion_xamarin.Views;
using companion_xamarin.Resources;
using companion_xamarin.ViewModels;
using companion_xamarin.Services;

namespace companion_xamarin.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Apps : ContentPage
    {
        public Apps()
        {
            InitializeComponent();

            BindingContext = new AppsViewModel(Navigation, DependencyService.Resolve<IXamarinEssentials>());

            // The title is read from the resource strings, so it follows the current UI culture.
            this.Title = AppResources.apps_page_title;
        }

    }
}
