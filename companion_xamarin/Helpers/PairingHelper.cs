/*
 * Builds the scanner pairing wizards on WizardController: one for iOS and two Android variants
 * (ACC and non-ACC). Each wizard is a chain of pages with text, an image, back and next buttons
 * and an exit button. Page appearing and disappearing hooks drive device side effects: raising
 * screen brightness while a pairing barcode is shown and restoring it afterwards, switching
 * natural pairing on or off on Android, and turning Bluetooth off and back on. The static
 * previousBrightness carries the saved level from the raise to the restore, so those hooks must
 * run in pairs. Finishing pushes a waiting-for-connection dialog that calls ConnectScanner, after
 * starting discovery on Android; exiting undoes the side effects and pops the page.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using companion_xamarin.Views;
using wizard_xamarin;
using wizard_xamarin.Models.Elements;
using wizard_xamarin.Standard;
using wizard_xamarin.Models.Pages;
using companion_xamarin.Validators;
using companion_xamarin.Enums;

namespace companion_xamarin.Helpers
{
    public static class PairingHelper
    {
        /// <summary>
        /// Holds the level read by the most recent DeviceBrightnessHigher until a Lower method
        /// writes it back; it is null before any raise and after a restore, and a Lower method
        /// then leaves the brightness as it is. A second Higher before a Lower would read the
        /// already raised 0.9 and lose the original level. For example, 0.4 is raised to 0.9, then
        /// 0.9 is saved, so the restore gives 0.9.
        /// </summary>
        private static float? previousBrightness;
        /// <summary>
        /// Set true when the PDF viewer is pushed, so repeated taps on the tap-here text open only
        /// one modal. Nothing in this class sets it back to false; it is public, so other code can.
        /// </summary>
        public static bool pdfWindowVisible;

        /// <summary>
        /// iOS flow with three pages. The finish routine pushes the connection dialog directly,
        /// with no discovery step as on Android.
        /// </summary>
        public static WizardController RegularIOSDevicePairingWizard(ContentPage context, PairingOrigin origin)
        {
            var wizard = new WizardController(context);

            wizard.AddPage(new AddPageRequest { Id = "page1" })
                .AddWElement(new WInputGroup
                {
                    InputList = new List<IWElement>
                    {
                        new WText
                        {
                            Text = Resources.AppResources.device_pairing_title_1_iOS,
                            FontAttributes = FontAttributes.Bold,
                            FontSize = GlobalConstants.DevicePairingTitleFontSize
                        },
                        new WText
                        {
                            Text = Resources.AppResources.device_pairing_text_1_iOS,
                        }
                    }
                })
                .AddWElement(new WImage
                {
                    Source = "bluetooth.png",
                    Aspect = Aspect.AspectFit,
                    Height = 100
                })
                .AddBackButtonText("BackButton.png")
                .AddNextButtonText("FinishButton.png")
                .AddValidationRoutine(() =>
                {
                    // The check passes only when BTHelper reports Bluetooth off. The alert built
                    // from the bluetooth_is_on and turn_bt_off strings goes with a failed check.
                    return ValidateBTOff();
                }, new AlertMessageArgs(Resources.AppResources.bluetooth_is_on,
                                            Resources.AppResources.turn_bt_off,
                                            Resources.AppResources.ok_message))
                .AddExitButton(true, async () =>
                {
                    // Exit undoes all device side effects, not only those of this page, then pops
                    // the current page.
                    await ExitRoutine(context.Navigation);
                })
                .AddSideBySideLayout();

            // The barcode page raises brightness when it appears and restores it when it
            // disappears, so the saved level is read and written once per visit. Going back and
            // forth re-reads the normal level each time.
            wizard.AddPage(new AddPageRequest { Id = "page2", FillTopPage = false })
                .AddWElement(new WInputGroup
                {
                    InputList = new List<IWElement>
                    {
                        new WText
                        {
                            Text = Resources.AppResources.device_pairing_title_2_iOS,
                            FontAttributes = FontAttributes.Bold,
                            FontSize = GlobalConstants.DevicePairingTitleFontSize
                        },
                        new WText
                        {
                            Text = Resources.AppResources.device_pairing_text_2_iOS,
                        },
                        new WText
                        {
                            Text = Resources.AppResources.device_pairing_tap_here,
                            FontAttributes = FontAttributes.Bold,
                            FontSize = GlobalConstants.DevicePairingTextFontSize,
                            TextColor = GlobalConstants.DialogButtonBackgroundColor,
                            Handler = async () =>
                            {
                                // Opens the PDF as a modal page; pdfWindowVisible keeps a second
                                // tap from stacking another one.
                                await NavigateToPdfViewer(context.Navigation, Resources.AppResources.pdfView_url);
                            }
                        }
                    }
                })
                .AddWElement(new WImage
                {
                    Source = "barcode1.png",
                    Aspect = Aspect.AspectFit,
                    Height = 200,
                    Width = 200,
                    LayoutStyle = LayoutOptions.Center
                })
                .AddBackButtonText("BackButton.png")
                .AddNextButtonText("FinishButton.png")
                .AddOnAppearing(() => DeviceBrightnessHigher())
                .AddOnDisappearing(() => DeviceBrightnessLower())
                .AddExitButton(true, async () =>
                {
                    // Restores brightness first. ExitRoutine then finds nothing saved, leaves the
                    // brightness as it is and turns Bluetooth on.
                    DeviceBrightnessLower();
                    await ExitRoutine(context.Navigation);
                })
                .AddSideBySideLayout();

            wizard.AddPage(new AddPageRequest { Id = "page3" })
                .AddWElement(new WInputGroup
                {
                    InputList = new List<IWElement>
                    {
                        new WText
                        {
                            Text = Resources.AppResources.device_pairing_title_3,
                            FontAttributes = FontAttributes.Bold,
                            FontSize = GlobalConstants.DevicePairingTitleFontSize
                        },
                        new WText
                        {
                            Text = Resources.AppResources.device_pairing_text_3,
                        }
                    }
                })
                .AddWElement(new WImage
                {
                    Source = Resources.AppResources.pair_other_devices_png,
                    Aspect = Aspect.AspectFit,
                })
                .AddBackButtonText("BackButton.png")
                .AddNextButtonText("FinishButton.png")
                .AddExitButton(true, async () =>
                {
                    await ExitRoutine(context.Navigation);
                })
                .AddSideBySideLayout();

            // Runs when the user finishes the last page; origin is passed through to
            // ConnectScanner in the dialog's callback.
            wizard.SetFinishRoutine(async () =>
            {
                await MoveToConnectDialog(context.Navigation, origin);
            });

            return wizard;
        }

        /// <summary>
        /// Android ACC flow. Page1 turns natural pairing off when it appears. Page2 shows the
        /// barcode at raised brightness with natural pairing and Bluetooth off, then restores
        /// brightness and turns Bluetooth on when it disappears.
        /// </summary>
        public static WizardController AccDevicePairingWizard(ContentPage context, PairingOrigin origin)
        {
            var wizard = new WizardController(context);

            wizard.AddPage(new AddPageRequest { Id = "page1", FillTopPage = false })
                .AddWElement(new WInputGroup
                {
                    InputList = new List<IWElement>
                    {
                        new WText
                        {
                            Text = Resources.AppResources.device_pairing_title_1_Android,
                            FontAttributes = FontAttributes.Bold,
                            FontSize = GlobalConstants.DevicePairingTitleFontSize
                        },
                        new WText
                        {
                            Text = Resources.AppResources.device_pairing_text_1_Android,
                        }
                    }
                })
                .AddWElement(new WImage
                {
                    Source = "powerButton.png",
                    Aspect = Aspect.AspectFit,
                    Height = 200,
                    Width = 200,
                    LayoutStyle = LayoutOptions.Center
                })
                .AddBackButtonText("BackButton.png")
                .AddNextButtonText("FinishButton.png")
                .AddOnAppearing(() => TurnOffNaturalPairing())
                .AddExitButton(true, async () =>
                {
                    await ExitRoutine(context.Navigation);
                })
                .AddSideBySideLayout();

            wizard.AddPage(new AddPageRequest { Id = "page2" })
                .AddWElement(new WInputGroup
                {
                    InputList = new List<IWElement>
                    {
                        new WText
                        {
                            Text = Resources.AppResources.device_pairing_title_2_Android,
                            FontAttributes = FontAttributes.Bold,
                            FontSize = GlobalConstants.DevicePairingTitleFontSize
                        },
                        new WText
                        {
                            Text = Resources.AppResources.device_pairing_text_2_Android_ACC,
                        },
                        new WText
                        {
                            Text = Resources.AppResources.device_pairing_tap_here,
                            FontAttributes = FontAttributes.Bold,
                            FontSize = GlobalConstants.DevicePairingTextFontSize,
                            TextColor = GlobalConstants.DialogButtonBackgroundColor,
                            Handler = async () => 
                            {
                                // Uses the ACC PDF link; the non-ACC wizard below uses the same
                                // resource.
                                await NavigateToPdfViewer(context.Navigation, Resources.AppResources.pdfView_url_acc);
                            }
                        }
                    }
                })
                .AddWElement(new WImage
                {
                    Source = "app_mode_acc.png",
                    Height = 200,
                    Width = 200,
                    LayoutStyle = LayoutOptions.Center,
                    Margins = GlobalValidator.IsTablet() ? new Thickness(30, 0, 30, 0) : new Thickness(0, 0, 0, 0),
                    Aspect = Aspect.AspectFit
                })
                .AddBackButtonText("BackButton.png")
                .AddNextButtonText("FinishButton.png")
                .AddOnAppearing(() => DeviceBrightnessHigherNpOffBtOff())
                .AddOnDisappearing(() => DeviceBrightnessLowerBtOn())
                .AddExitButton(true, async () =>
                {
                    // Performs the same restore as ExitRoutine; the second call finds nothing
                    // saved and only asks for Bluetooth on again.
                    DeviceBrightnessLowerBtOn();
                    await ExitRoutine(context.Navigation);
                })
                .AddSideBySideLayout();

            wizard.SetFinishRoutine(async () =>
            {
                // The Android finish starts discovery and pairing before pushing the waiting
                // dialog.
                await AndroidMoveToConnectDialog(context.Navigation, origin);
            });

            return wizard;
        }

        /// <summary>
        /// Non-ACC flow. It has the same page structure and hooks as the ACC wizard, except that
        /// page2 turns natural pairing on instead of off, with its own texts and image.
        /// </summary>
        public static WizardController NonAccDevicePairingWizard(ContentPage context, PairingOrigin origin)
        {
            var wizard = new WizardController(context);

            wizard.AddPage(new AddPageRequest { Id = "page1", FillTopPage = false })
                .AddWElement(new WInputGroup
                {
                    InputList = new List<IWElement>
                    {
                        new WText
                        {
                            Text = Resources.AppResources.non_cc_slide_title_1,
                            FontAttributes = FontAttributes.Bold,
                            FontSize = GlobalConstants.DevicePairingTitleFontSize
                        },
                        new WText
                        {
                            Text = Resources.AppResources.non_cc_slide_text_1,
                        }
                    }
                })
                .AddWElement(new WImage
                {
                    Source = "powerButton.png",
                    Aspect = Aspect.AspectFit,
                    Height = 200,
                    Width = 200,
                    LayoutStyle = LayoutOptions.Center
                })
                .AddBackButtonText("BackButton.png")
                .AddNextButtonText("FinishButton.png")
                .AddOnAppearing(() => TurnOffNaturalPairing())
                .AddExitButton(true, async () =>
                {
                    await ExitRoutine(context.Navigation);
                })
                .AddSideBySideLayout();

            // Appearing calls DeviceBrightnessHigherNpOnBtOff, so natural pairing is enabled while
            // Bluetooth is off. Leaving the page turns Bluetooth back on but leaves natural
            // pairing on until ExitRoutine or a return to page1 turns it off.
            wizard.AddPage(new AddPageRequest { Id = "page2", FillTopPage = false })
                .AddWElement(new WInputGroup
                {
                    InputList = new List<IWElement>
                    {
                        new WText
                        {
                            Text = Resources.AppResources.non_cc_slide_title_2,
                            FontAttributes = FontAttributes.Bold,
                            FontSize = GlobalConstants.DevicePairingTitleFontSize
                        },
                        new WText
                        {
                            Text = Resources.AppResources.device_pairing_text_2_Android_Non_ACC,
                        },
                        new WText
                        {
                            Text = Resources.AppResources.device_pairing_tap_here,
                            FontAttributes = FontAttributes.Bold,
                            FontSize = GlobalConstants.DevicePairingTextFontSize,
                            TextColor = GlobalConstants.DialogButtonBackgroundColor,
                            Handler = async () =>
                            {
                                await NavigateToPdfViewer(context.Navigation, Resources.AppResources.pdfView_url_acc);
                            }
                        }
                    }
                })
                .AddWElement(new WImage
                {
                    Source = "application_mode.png",
                    Height = 200,
                    Width = 200,
                    LayoutStyle = LayoutOptions.Center,
                    Margins = GlobalValidator.IsTablet() ? new Thickness(30, 0, 30, 0) : new Thickness(0, 0, 0, 0),
                    Aspect = Aspect.AspectFit
                })
                .AddBackButtonText("BackButton.png")
                .AddNextButtonText("FinishButton.png")
                .AddOnAppearing(() => DeviceBrightnessHigherNpOnBtOff())
                .AddOnDisappearing(() => DeviceBrightnessLowerBtOn())
                .AddExitButton(true, async () =>
                {
                    // Restores brightness and Bluetooth; ExitRoutine then also disables the
                    // natural pairing that page2 had enabled.
                    DeviceBrightnessLowerBtOn();
                    await ExitRoutine(context.Navigation);
                })
                .AddSideBySideLayout();

            wizard.SetFinishRoutine(async () =>
            {
                await AndroidMoveToConnectDialog(context.Navigation, origin);
            });

            return wizard;
        }

        // HELPER ROUTINES

        private static async Task ExitRoutine(INavigation navigation)
        {
            // Turns natural pairing off (Android only), then restores brightness from
            // previousBrightness if a raise saved one, and turns Bluetooth on, whatever page the
            // exit came from. A null navigation skips only the pop.
            TurnOffNaturalPairing();
            DeviceBrightnessLowerBtOn();

            if (navigation != null)
            {
                await navigation.PopAsync();
            }
        }

        private static async Task NavigateToPdfViewer(INavigation navigation, string pdfViewUrl)
        {
            // The flag is set before the await, so a second tap while the push is in progress is
            // ignored. It stays set even when navigation is null and no page is pushed.
            if (!pdfWindowVisible)
            {
                pdfWindowVisible = true;
                var socketStorePage = new SocketStorePage(Resources.AppResources.pdfView_title);
                socketStorePage.Init(pdfViewUrl, SourceTypes.PDF);
                if (navigation != null)
                {
                    await navigation.PushModalAsync(socketStorePage);
                }
            }
        }

        private static async Task MoveToConnectDialog(INavigation navigation, PairingOrigin origin)
        {
            // The dialog takes the generated waiting-on-connection content and a callback that
            // runs ConnectScanner with the same navigation and origin.
            await navigation.PushAsync(new Dialog(DialogHelper.GenerateWaitingOnConnectionDialog(), () =>
            {
                DialogHelper.ConnectScanner(navigation, origin);
            }));
        }

        private static async Task AndroidMoveToConnectDialog(INavigation navigation, PairingOrigin origin)
        {
            // Discovery is started first, then the same waiting dialog as on iOS is pushed.
            DoDiscoverAndPair();
            await navigation.PushAsync(new Dialog(DialogHelper.GenerateWaitingOnConnectionDialog(), () =>
            {
                DialogHelper.ConnectScanner(navigation, origin);
            }));
        }

        private static void TurnOnNaturalPairing()
        {
            // Runs on Android only, so on iOS and other platforms this does nothing.
            if (Device.RuntimePlatform == Device.Android)
            {
                App.DebugPrint("Calling EnableNaturalPairing() in PairingHelper...", "COMPANION2");
                NaturalPairing.EnableNaturalPairing();
            }
        }

        private static void TurnOffNaturalPairing()
        {
            // Uses the same Android-only guard as TurnOnNaturalPairing. It is called when page1
            // appears and from ExitRoutine.
            if (Device.RuntimePlatform == Device.Android)
            {
                App.DebugPrint("Calling DisableNaturalPairing() in PairingHelper...", "COMPANION2");
                NaturalPairing.DisableNaturalPairing();
            }
        }

        private static void DoDiscoverAndPair()
        {
            DiscoveryHelper.DiscoverAndPair();
        }

        private static bool ValidateBTOff()
        {
            return BTHelper.IsBluetoothOff();
        }

        private static void DeviceBrightnessHigher()
        {
            // Resolves the platform brightness service on each call. The current level is saved
            // before 0.9 is set, so a screen at 0.35 is saved as 0.35 and raised to 0.9.
            var brightnessService = DependencyService.Get<IBrightnessService>();

            previousBrightness = brightnessService.GetBrightness();
            brightnessService.SetBrightness(0.9f);
        }

        private static void DeviceBrightnessHigherNpOnBtOff()
        {
            // Used by the non-ACC barcode page: raises brightness, enables natural pairing
            // (Android only), then turns Bluetooth off.
            DeviceBrightnessHigher();
            TurnOnNaturalPairing();
            BTHelper.TurnBluetoothOff();
        }

        private static void DeviceBrightnessHigherNpOffBtOff()
        {
            // Used by the ACC barcode page; differs from the NpOn variant only in disabling
            // natural pairing.
            DeviceBrightnessHigher();
            TurnOffNaturalPairing();
            BTHelper.TurnBluetoothOff();
        }

        private static void DeviceBrightnessHigherNpOnBtOn()
        {
            // Same save-and-raise as the other variants, with natural pairing enabled and
            // Bluetooth turned on.
            DeviceBrightnessHigher();
            TurnOnNaturalPairing();
            BTHelper.TurnBluetoothOn();
        }

        private static void DeviceBrightnessLower()
        {
            // Writes back previousBrightness without reading the current level, and only when a
            // Higher call saved it; the saved level is then dropped.
            if (previousBrightness.HasValue)
                DependencyService.Get<IBrightnessService>().SetBrightness(previousBrightness.Value);
            previousBrightness = null;
        }

        private static void DeviceBrightnessLowerBtOn()
        {
            // Counterpart of the BtOff raise methods: restores the saved brightness, then turns
            // Bluetooth on. It leaves natural pairing unchanged.
            DeviceBrightnessLower();
            BTHelper.TurnBluetoothOn();
        }
    }
}
