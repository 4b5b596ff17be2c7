/*
 * Backs the main menu: the six entries of MenuItemType, in order, with the page each one opens,
 * and the menu bar's height and the navigation bar colour.
 */
using System.Collections.ObjectModel;
using companion_xamarin.Enums;
using companion_xamarin.Helpers;
using companion_xamarin.Models;
using companion_xamarin.Resources;
using companion_xamarin.Validators;
using companion_xamarin.Views;
using Xamarin.Forms;

namespace companion_xamarin.ViewModels
{
    public class MenuViewModel : BaseViewModel
    {
        public MenuViewModel()
        {
            // The list order is the display order. Feedback has only a URL and no page type, while
            // BuyDevices has both a web-view page and its URL.
            MenuItems = new ObservableCollection<MainMenuItem>
            {
                new MainMenuItem { Id = (int)MenuItemType.MyDevices, Title = AppResources.my_devices_page_title, IconSource = "devices.png", TargetType = typeof(Devices) },
                new MainMenuItem { Id = (int)MenuItemType.Apps, Title = AppResources.menu_apps, IconSource = "apps.png", TargetType = typeof(Apps) },
                new MainMenuItem { Id = (int)MenuItemType.BuyDevices, Title = AppResources.menu_buy_upgrade, IconSource = "buy.png", TargetType = typeof(SocketWebView), SourceURL = AppResources.buy_upgrade_url, SourceType = SourceTypes.URL },
                new MainMenuItem { Id = (int)MenuItemType.Feedback, Title = AppResources.menu_feedbacks, IconSource = "feedback.png", SourceURL = AppResources.feedback_url, SourceType = SourceTypes.URL },
                new MainMenuItem { Id = (int)MenuItemType.AppSettings, Title = AppResources.app_settings_title, IconSource = "settings.png", TargetType = typeof(AppSettingsView) },
                new MainMenuItem { Id = (int)MenuItemType.About, Title = AppResources.menu_about, IconSource = "about.png", TargetType = typeof(About) },
            };
        }

        public ObservableCollection<MainMenuItem> MenuItems { get; }
        /// <summary>
        /// The bar is 100 units high on iOS and 75 on every other platform.
        /// </summary>
        public double MenuBarHeight => GlobalValidator.CheckIfIOS() ? 100 : 75;
        /// <summary>
        /// This is the same colour App gives the root navigation bar.
        /// </summary>
        public Color NavigationBarBackgroundColor => Color.FromHex(GlobalConstants.BarBackgroundColor);
    }
}
