/*
 * Drives the main screen's side menu. Each selection is logged, then the matching detail page is
 * built on first use, cached in MenuPages by menu id, and shown with the menu closed. The
 * constructor seeds id 0 with the devices page built in XAML, because OnItemSelected reads the
 * page to show back from that dictionary. Shop and feedback need a connection, and feedback opens
 * an external link instead of caching a page.
 */
using Autofac;
using companion_xamarin.Helpers;
using companion_xamarin.Models;
using companion_xamarin.Resources;
using companion_xamarin.Services;
using companion_xamarin.ViewModels;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Device = Xamarin.Forms.Device;

namespace companion_xamarin.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : MasterDetailPage
    {
        readonly IXamarinEssentials _essentials;
        readonly IAppVersionAndBuild _versionAndBuild;
        /// <summary>
        /// Static, so it counts every MainPage built; it is used only for the debug print.
        /// </summary>
        static int instanceCount;

        /// <summary>
        /// Keyed by menu item id. Each page is added once and reused, so it keeps its navigation
        /// stack between visits.
        /// </summary>
        public Dictionary<int, NavigationPage> MenuPages = new Dictionary<int, NavigationPage>();

        public MainPage()
        {
            InitializeComponent();
            BindingContext = new MenuViewModel();
            instanceCount++;
            App.DebugPrint($"***** Instance count of MainPage is now {instanceCount}", "COMPANION2");
            menuPage.menuItemsList.ItemSelected += OnItemSelected;

            if (Device.RuntimePlatform == Device.UWP)
            {
                MasterBehavior = MasterBehavior.Popover;
            }

            _essentials = DependencyService.Resolve<IXamarinEssentials>();
            _versionAndBuild = DependencyService.Resolve<IAppVersionAndBuild>();

            // Without this entry, the first selection of id 0 would build a second devices page.
            MenuPages.Add((int)MenuItemType.MyDevices, (NavigationPage)Detail);
        }

        string BuildFeedbackUrl()
        {
            // A missing stored device or version becomes the literal text "null". The version
            // fills the format's first placeholder and the tag the second.
            string tag = _essentials.PreferencesGet(GlobalConstants.FirstDeviceInMemory, "null");
            string version = _versionAndBuild.GetVersionNumber() ?? "null";
            return string.Format(AppResources.feedback_url, version, tag);
        }

        void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = e.SelectedItem as MainMenuItem;
            string menuItem;

            object page = null;
            bool isConnected = _essentials.IsConnectedToInternet();

            if (item != null)
            {
                switch (item.Id)
                {
                    case (int)MenuItemType.MyDevices:
                        menuItem = "My Devices";
                        break;
                    case (int)MenuItemType.Apps:
                        menuItem = "Apps";
                        break;
                    case (int)MenuItemType.BuyDevices:
                        menuItem = "Buy Devices";
                        break;
                    case (int)MenuItemType.Feedback:
                        menuItem = "Feedback";
                        break;
                    case (int)MenuItemType.AppSettings:
                        menuItem = "App Settings";
                        break;
                    case (int)MenuItemType.About:
                        menuItem = "About";
                        break;
                    default:
                        menuItem = "Unknown Main Menu item";
                        break;
                }

                menuItem += " clicked";
                // Logged on every tap, cached or not, and before the connection check, so a
                // blocked offline tap still counts. For example, id 4 logs "App Settings clicked".
                App.PostAnalytics(menuItem);

                // Cached ids skip creation, the connection check and Init.
                if (!MenuPages.ContainsKey(item.Id))
                {
                    switch (item.Id)
                    {
                        case (int)MenuItemType.MyDevices:
                        case (int)MenuItemType.Apps:
                        case (int)MenuItemType.AppSettings:
                        case (int)MenuItemType.About:
                            // These target types need a parameterless constructor.
                            page = Activator.CreateInstance(item.TargetType);
                            MenuPages.Add(item.Id, new NavigationPage((Page)page));
                            break;
                        case (int)MenuItemType.BuyDevices:
                        case (int)MenuItemType.Feedback:
                            if (!isConnected)
                            {
                                // Returns before caching or resetting the menu, so the menu stays
                                // open and a later tap retries.
                                DisplayAlert(AppResources.warning_message, AppResources.no_internet_connection_message, AppResources.ok_message);
                                return;
                            }

                            if (item.Id == (int)MenuItemType.BuyDevices)
                            {
                                page = Activator.CreateInstance(item.TargetType, item.SourceURL, item.Title);
                                MenuPages.Add(item.Id, new NavigationPage((Page)page));
                            }
                            else
                            {
                                string url = BuildFeedbackUrl();
                                // The open is not awaited and nothing is cached, so every feedback
                                // tap rebuilds the link and rechecks the connection.
                                _ = _essentials.OpenAsync(new Uri(url));
                                menuPage.menuItemsList.SelectedItem = null;
                                page = null;
                                IsPresented = false;
                                return;
                            }
                            break;
                    }
                }

                // page is set only on creation, so Init runs once per page and not on revisits.
                if (page is BaseContentPage basePage)
                {
                    basePage.Init(item.SourceURL, item.SourceType);
                }

                Detail = MenuPages[item.Id];
                ((NavigationPage)Detail).BarBackgroundColor = Color.FromHex(GlobalConstants.BarBackgroundColor);
                // Clearing the selection lets the same item be tapped again. The null check on
                // item ignores the selection event this raises.
                menuPage.menuItemsList.SelectedItem = null;
                IsPresented = false;
            }
        }
    }
}
