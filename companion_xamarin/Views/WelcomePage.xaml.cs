/*
 * Builds a four-slide first-run walkthrough on a WizardController and sends the user onward when
 * it ends. The constructor resets the anonymous-data opt-in to off, adds the slides in order, sets
 * the finish routine and only then calls Init. The page-3 checkbox writes the opt-in to both
 * Preferences and GlobalAppSettings through CheckBoxRoutine. The two page-4 buttons and the finish
 * routine each push MainPage, with device selection on top for one button, and then remove the
 * bottom page of the navigation stack.
 */
using companion_xamarin.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Timers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using wizard_xamarin;
using wizard_xamarin.Standard;
using wizard_xamarin.Global;
using wizard_xamarin.Models;
using wizard_xamarin.Models.Pages;
using wizard_xamarin.Models.Elements;
using companion_xamarin.Models;
using companion_xamarin.Helpers;

namespace companion_xamarin.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WelcomePage : ContentPage
    {
        private readonly WizardController wizard;
        public ObservableCollection<DeviceBase> Devices { get; }

        public WelcomePage()
        {
            InitializeComponent();

            // The wizard is given this page, and every slide below is added to it before Init.
            wizard = new WizardController(this);

            // Set anonymous data sending to false by default
            DependencyService.Resolve<Services.IXamarinEssentials>().PreferencesSet(GlobalConstants.AnonymousDataAgree, "False");
            GlobalAppSettings.SendAnonDataEnabled = false;

            //In app navigation
            wizard.AddStandardLayout("page1",
                new StandardLayoutRequest().AddImageFitToPage(true).AddImageSource("manage_your_devices.png").AddImageAspect(Aspect.AspectFit).AddTitle(companion_xamarin.Resources.AppResources.welcome_slide_title_1).AddText(companion_xamarin.Resources.AppResources.welcome_slide_text_1));

            wizard.AddStandardLayout("page2",
               new StandardLayoutRequest().AddImageFitToPage(true).AddImageSource("connect_your_device.png").AddImageAspect(Aspect.AspectFit).AddTitle(companion_xamarin.Resources.AppResources.welcome_slide_title_2).AddText(companion_xamarin.Resources.AppResources.welcome_slide_text_2));

            // Page 3 is assembled element by element with chained AddWElement calls, because it
            // holds the opt-in checkbox beside its explanatory text.
            wizard.AddPage(new AddPageRequest
            {
                Id = "page3",
                FillTopPage = true
            }).AddWElement(
                new WInputGroup
                {
                    InputList = new List<IWElement>
                    {
                        new WCheckBox
                        {
                            Color = Color.FromHex(GlobalConstants.StandardBlueColor),
                            IsChecked = false,
                            Handler = (target) =>
                            {
                                // The handler receives the checkbox's new checked state as a bool.
                                CheckBoxRoutine(target);
                            }
                        },
                        new WText
                        {
                            Text = companion_xamarin.Resources.AppResources.welcome_slide_text_3,
                            Margins = new Thickness(0,10,0,0),
                            TextAlignment = TextAlignment.Start,
                            TextColor = Color.FromHex("#A8A7A7"),
                        }
                    },
                    Orientation = StackOrientation.Horizontal,
                    Margin = new Thickness(40, 0)
                })
            .AddWElement(
                new WText
                {
                    Text = companion_xamarin.Resources.AppResources.welcome_slide_title_3,
                    FontAttributes = FontAttributes.Bold,
                    FontSize = Constants.StandardFontSize,
                    Margins = Constants.StandardMargin
                })
            .AddWElement(
                new WImage()
                {
                    Source = "welcome3.png",
                    Aspect = Aspect.AspectFit
                });

            // Only the last slide carries buttons, each wired to its own handler below.
            wizard.AddStandardLayout("page4",
               new StandardLayoutRequest().AddImageFitToPage(true).AddImageSource("welcome4.png").AddImageAspect(Aspect.AspectFit).AddTitle(companion_xamarin.Resources.AppResources.welcome_slide_title_4).AddText(companion_xamarin.Resources.AppResources.welcome_slide_text_4).AddLeftButton(companion_xamarin.Resources.AppResources.welcome_slide_button_text_1, Btn_GetStarted).AddRightButton(companion_xamarin.Resources.AppResources.welcome_slide_button_text_2, Btn_NotNow));

            wizard.SetFinishRoutine(async () =>
            {
                await FinishRoutine();
            });

            // Init comes last, after all four pages and the finish routine are registered.
            wizard.Init();
        }
        private void CheckBoxRoutine(bool IsChecked)
        {
            // bool.ToString stores "True" or "False", the same form as the default written in the
            // constructor.
            DependencyService.Resolve<Services.IXamarinEssentials>().PreferencesSet(GlobalConstants.AnonymousDataAgree, IsChecked.ToString());
            GlobalAppSettings.SendAnonDataEnabled = IsChecked;
        }
        private async Task FinishRoutine()
        {
            await Navigation.PushAsync(new MainPage());
            // Index 0 is the bottom of the stack, so with this page as root it drops out once
            // MainPage is shown.
            Navigation.RemovePage(Navigation.NavigationStack[0]);
        }

        private async void Btn_GetStarted(object sender, EventArgs e)
        {
            var btn = (Xamarin.Forms.Button)sender;
            // Disabling the button at once keeps a second tap from pushing more pages while the
            // awaits are pending.
            btn.IsEnabled = false;

            var mainPage = new MainPage();
            // MainPage's detail NavigationPage is expected to show the Devices page, whose view
            // model supplies the device collection.
            var detailPage = mainPage.Detail as Xamarin.Forms.NavigationPage;
            var devicesPage = detailPage.CurrentPage as Devices;

            // transition animation
            await Navigation.PushAsync(mainPage);
            // DeviceSelectionView is pushed above MainPage, so going back from it lands on the
            // main screen.
            await Navigation.PushAsync(new DeviceSelectionView(((DevicesViewModel)devicesPage.BindingContext).Devices));

            Navigation.RemovePage(Navigation.NavigationStack[0]);
        }
        private async void Btn_NotNow(object sender, EventArgs e)
        {
            var btn = (Xamarin.Forms.Button)sender;
            // Disabled straight away for the same reason as in Btn_GetStarted.
            btn.IsEnabled = false;

            // transition animation
            await Navigation.PushAsync(new MainPage());

            // Removes the bottom page once MainPage is on screen, as FinishRoutine does.
            Navigation.RemovePage(Navigation.NavigationStack[0]);
        }
    }
}
