/*
 * Builds a three-page wizard that walks the user through switching a scanner to basic mode, on a
 * page whose XAML is empty apart from a hidden navigation bar. The constructor picks the iOS or
 * Android page set, and Init runs only after all pages and the finish routine are registered.
 * Every page shares the same back and finish button images and an exit button that pops to the
 * root page. Finishing the wizard does the same. Page 2 also resets the first connected scanner
 * when it appears.
 */
using companion_xamarin.Validators;
using System.Collections.Generic;
using System.Threading.Tasks;
using wizard_xamarin;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using companion_xamarin.Helpers;
using companion_xamarin.Resources;
using System;
using wizard_xamarin.Models.Elements;

namespace companion_xamarin.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SwitchMode : ContentPage
    {
        /// <summary>
        /// Created in the constructor with this page; both Set*Wizard methods fill this same
        /// instance.
        /// </summary>
        private readonly WizardController wizard;

        public SwitchMode()
        {
            InitializeComponent();
            wizard = new WizardController(this);

            // Any platform for which CheckIfIOS is false gets the Android pages.
            if (GlobalValidator.CheckIfIOS())
            {
                SetIOSSwitchWizard(wizard);
            }
            else
            {
                SetAndroidSwitchWizard(wizard);
            }
            // Runs last, once the chosen branch has added its three pages and set the finish
            // routine.
            wizard.Init();
        }
        
        /// <summary>
        /// PopToRootAsync removes every page above the navigation root, so the user lands on the
        /// root page, not on the page before this one.
        /// </summary>
        private async Task MoveToMyDevices()
        {
            App.DebugPrint("In MoveToMyDevices().");
            await Navigation.PopToRootAsync();
        }

        private async Task ResetScanner()
        {
            // Only the first device in the capture helper's list is reset; with an empty list
            // nothing happens.
            if(App.captureHelper.GetDevicesList().Count > 0)
                await App.captureHelper.GetDevicesList()[0].SetScannerResetAsync();
        }

        /// <summary>
        /// Page ids page1 to page3 match those in the Android set; only the page 2 and 3 texts and
        /// images differ.
        /// </summary>
        private void SetIOSSwitchWizard(WizardController wizard)
        {
            // Page 1 is shared by both flows: the common first-page text and
            // manage_your_devices.png at a height of 100.
            wizard.AddPage(new wizard_xamarin.Models.Pages.AddPageRequest { Id = "page1" })
                .AddWElement(new WInputGroup
                {
                    InputList = new List<IWElement>
                    {
                        new WText {Text = AppResources.basic_mode_first_page, FontSize = GlobalConstants.DevicePairingTitleFontSize },
                    }
                })
                .AddWElement(new WImage { Source = "manage_your_devices.png", Height = 100, Aspect = Aspect.AspectFit })
                .AddBackButtonText("BackButton.png")
                .AddNextButtonText("FinishButton.png")
                .AddExitButton(true, async () => await MoveToMyDevices())
                .AddSideBySideLayout();

            // The iOS page 2 image name comes from AppResources, so it can change with the
            // language.
            wizard.AddPage(new wizard_xamarin.Models.Pages.AddPageRequest { Id = "page2" })
                .AddWElement(new WInputGroup
                {
                    InputList = new List<IWElement>
                    {
                        new WText {Text = AppResources.basic_mode_second_page_iOS, FontSize = GlobalConstants.DevicePairingTitleFontSize },
                    }
                })
                .AddWElement(new WImage { Source = AppResources.switch_mode_basic_mode_1, Aspect = Aspect.AspectFit, Width = 20})
                .AddBackButtonText("BackButton.png")
                .AddNextButtonText("FinishButton.png")
                .AddOnAppearing(async () => await ResetScanner())
                .AddExitButton(true, async () => await MoveToMyDevices())
                .AddSideBySideLayout();

            // The final iOS page uses its second image, also taken from AppResources.
            wizard.AddPage(new wizard_xamarin.Models.Pages.AddPageRequest { Id = "page3" })
                .AddWElement(new WInputGroup
                {
                    InputList = new List<IWElement>
                    {
                        new WText {Text = AppResources.basic_mode_third_page_iOS, FontSize = GlobalConstants.DevicePairingTitleFontSize },
                    }
                })
                .AddWElement(new WImage { Source = AppResources.switch_mode_basic_mode_2, Aspect = Aspect.AspectFit, Width = 20 })
                .AddBackButtonText("BackButton.png")
                .AddNextButtonText("FinishButton.png")
                .AddExitButton(true, async () => await MoveToMyDevices())
                .AddSideBySideLayout();

            // Finishing leads to the same place as the exit button: the navigation root.
            wizard.SetFinishRoutine(async () => await MoveToMyDevices());
        }

        /// <summary>
        /// Same page structure as the iOS set, with Android texts and fixed image file names for
        /// pages 2 and 3.
        /// </summary>
        private void SetAndroidSwitchWizard(WizardController wizard)
        {
            wizard.AddPage(new wizard_xamarin.Models.Pages.AddPageRequest { Id = "page1" })
                .AddWElement(new WInputGroup
                {
                    InputList = new List<IWElement>
                    {
                        new WText {Text = AppResources.basic_mode_first_page, FontSize = GlobalConstants.DevicePairingTitleFontSize },
                    }
                })
                .AddWElement(new WImage { Source = "manage_your_devices.png", Height = 100, Aspect = Aspect.AspectFit })
                .AddBackButtonText("BackButton.png")
                .AddNextButtonText("FinishButton.png")
                .AddExitButton(true, async () => await MoveToMyDevices())
                .AddSideBySideLayout();

            // Android page 2 shows HID_android.png and resets the scanner on appearing, as the iOS
            // page 2 does.
            wizard.AddPage(new wizard_xamarin.Models.Pages.AddPageRequest { Id = "page2" })
                .AddWElement(new WInputGroup
                {
                    InputList = new List<IWElement>
                    {
                        new WText {Text = AppResources.basic_mode_second_page_Android, FontSize = GlobalConstants.DevicePairingTitleFontSize },
                    }
                })
                .AddWElement(new WImage { Source = "HID_android.png", Aspect = Aspect.AspectFit, Width = 20 })
                .AddBackButtonText("BackButton.png")
                .AddNextButtonText("FinishButton.png")
                .AddOnAppearing(async () => await ResetScanner())
                .AddExitButton(true, async () => await MoveToMyDevices())
                .AddSideBySideLayout();

            // The last Android page shows pairHID_android.png and has no appearing action.
            wizard.AddPage(new wizard_xamarin.Models.Pages.AddPageRequest { Id = "page3" })
                .AddWElement(new WInputGroup
                {
                    InputList = new List<IWElement>
                    {
                        new WText {Text = AppResources.basic_mode_third_page_Android, FontSize = GlobalConstants.DevicePairingTitleFontSize },
                    }
                })
                .AddWElement(new WImage { Source = "pairHID_android.png", Aspect = Aspect.AspectFit, Width = 20 })
                .AddBackButtonText("BackButton.png")
                .AddNextButtonText("FinishButton.png")
                .AddExitButton(true, async () => await MoveToMyDevices())
                .AddSideBySideLayout();

            // As on iOS, finishing pops to the navigation root.
            wizard.SetFinishRoutine(async () => await MoveToMyDevices());
        }
    }
}
