/*
 * The About page: its title, the about text and the capture version from AboutViewModel.
 */
using companion_xamarin.Resources;
using companion_xamarin.ViewModels;
using Xamarin.Forms;

namespace companion_xamarin.Views
{
    public class About : ContentPage
    {
        public About()
        {
            Title = AppResources.about_title;
            BindingContext = new AboutViewModel();
            var version = new Label();
            version.SetBinding(Label.TextProperty, nameof(AboutViewModel.LblVersionNumber));
            Content = new StackLayout { Padding = 20, Children = { new Label { Text = AppResources.about_text }, version, new Label { Text = AppResources.about_agree_terms } } };
        }
    }
}
