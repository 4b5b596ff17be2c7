/*
 * Backs the Apps page: the partner card opens the partner site when online, the apps card opens
 * the bonus apps list.
 */
using System;
using System.Windows.Input;
using companion_xamarin.Resources;
using companion_xamarin.Services;
using companion_xamarin.Validators;
using companion_xamarin.Views;
using Xamarin.Forms;

namespace companion_xamarin.ViewModels
{
    public class AppsViewModel : BaseViewModel
    {
        /// <summary>
        /// The apps card pushes onto the navigation passed in, while the partner alert goes through
        /// the current main page.
        /// </summary>
        public AppsViewModel(INavigation navigation, IXamarinEssentials essentials)
        {
            AppsCardTapCommand = new Command(async () => await navigation.PushAsync(new BonusApps()));
            AppsCardParterTapCommand = new Command(async () =>
            {
                // Connectivity is checked on each tap. When offline, an alert is shown instead of
                // opening the site.
                if (essentials.IsConnectedToInternet())
                    await essentials.OpenAsync(new Uri(AppResources.app_partner_url));
                else
                    await Application.Current.MainPage.DisplayAlert(AppResources.warning_message, AppResources.no_internet_connection_message, AppResources.ok_message);
            });
        }

        public ICommand AppsCardTapCommand { get; }
        public ICommand AppsCardParterTapCommand { get; }
        /// <summary>
        /// On a tablet the margin is 120 at the sides and 20 at top and bottom; on a phone it is 20
        /// on every side.
        /// </summary>
        public Thickness AppsMainMargin => GlobalValidator.IsTablet() ? new Thickness(120, 20) : new Thickness(20);
        /// <summary>
        /// A star length of 1 makes the row take all the space left over.
        /// </summary>
        public GridLength TopRowLenght => new GridLength(1, GridUnitType.Star);
    }
}
