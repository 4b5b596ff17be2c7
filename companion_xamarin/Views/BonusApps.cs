/*
 * Lists bonus apps from a BonusAppsViewModel and handles row taps: if the essentials service
 * reports a connection, the tapped item's URL opens through the launcher, otherwise a no-internet
 * alert appears.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using companion_xamarin.Models;
using companion_xamarin.Services;
using companion_xamarin.ViewModels;

using AppResources = companion_xamarin.Resources.AppResources;

namespace companion_xamarin.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BonusApps : ContentPage
    {
        private readonly IXamarinEssentials _essentials;

        public BonusApps()
        {
            InitializeComponent();
            BindingContext = new BonusAppsViewModel();
            Title = AppResources.bonus_page_title;

            // The tap handler relies on this service for its connectivity check.
            _essentials = DependencyService.Resolve<IXamarinEssentials>();
        }

        private void HandleListViewItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The cast only works if every list item is a BonusAppItem, and new Uri needs its URL
            // to be absolute.
            var tappedItem = (BonusAppItem)e.Item;

            if (_essentials.IsConnectedToInternet())
            {
                _essentials.OpenAsync(new Uri(tappedItem.URL));
            }
            else
            {
                DisplayAlert(AppResources.warning_message, AppResources.no_internet_connection_message, AppResources.ok_message);
            }
        }
    }
}
