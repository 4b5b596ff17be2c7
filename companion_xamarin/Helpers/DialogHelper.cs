/*
 * Drives the pairing wizard as a chain of Dialog pages built from StackLayouts and pushed on one
 * shared INavigation. ConnectScanner announces pairing mode and listens for a device arrival.
 * OnDeviceArrived then posts the new device and pushes the connected dialog, whose buttons lead to
 * a scan test, the registration page or a device details message. The test dialog listens for
 * decoded data and, on a scan, is swapped for a success dialog. All posts and subscriptions use
 * one private subscriber object, and the push and pop handlers rely on the static Navigation
 * having been set before they run.
 */
using companion_xamarin.Resources;
using companion_xamarin.Views;
using static companion_xamarin.Helpers.NewsCorp;
using System;
using System.Collections.Generic;
using System.Threading;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace companion_xamarin.Helpers
{
    public static class DialogHelper
    {
        /// <summary>
        /// Private marker object whose identity keys every Post, Subscribe and Unsubscribe in this
        /// class, so each Unsubscribe call here targets the handlers registered by this class.
        /// </summary>
        private class Subscriber { }
        private static readonly Subscriber subscriber = new Subscriber();

        /// <summary>
        /// Shared navigation used by every push and pop below. It is null until ConnectScanner or
        /// SetNavigationStack sets it, and only the manual-request cancel button checks it for
        /// null.
        /// </summary>
        public static INavigation Navigation;
        /// <summary>
        /// Stored by ConnectScanner and not read within this class.
        /// </summary>
        public static PairingOrigin Origin;
        public static Devices devicesPage;
        /// <summary>
        /// Bluetooth address of the most recent arrival, set in OnDeviceArrived and appended to the
        /// registration address by the connected dialog's register button.
        /// </summary>
        public static string DeviceAddress;

        /// <summary>
        /// Starts a pairing session: it stores the navigation and origin, announces pairing mode,
        /// then listens for the next device arrival. It does not push any page itself.
        /// </summary>
        public static void ConnectScanner(INavigation navigation, PairingOrigin origin)
        {

            Navigation = navigation;
            Origin = origin;
            try
            {
                // A failure to post is only logged, and the method still subscribes to arrivals
                // below.
                new PairingMode { Status = true }.Post(subscriber);
                App.DebugPrint($"Pairing Mode Activated");
            }
            catch (Exception ex)
            {
                App.DebugPrint($"Error unsubscribing from Devices: {ex.Message}");
            }

            // Each arrival is handed to OnDeviceArrived, which unsubscribes at once, so only the
            // first arrival in a session advances the wizard.
            DeviceArrival.Subscribe(subscriber, arg => OnDeviceArrived(arg.DeviceName, arg.BatteryLevel, arg.BluetoothAddress, arg.DeviceGuid));
            App.DebugPrint("Connecting Dialog got subscribed to OnArrival");

            // When exactly one scanner is already in the capture helper's list, it is passed to
            // OnDeviceArrival right away instead of waiting for a new connection; with zero or
            // several devices nothing more happens here.
            if (App.captureHelper.GetDevicesList().Count == 1)
            {
                App.captureHelper.OnDeviceArrival(App.captureHelper.GetDevicesList()[0]);
            }
        }

        /// <summary>
        /// Lets a page hand over its navigation without starting a pairing session.
        /// </summary>
        public static void SetNavigationStack(INavigation navigation)
        {
            Navigation = navigation;
        }

        /// <summary>
        /// Runs one find-me request; it is called on each tick of the find-me dialog's timer.
        /// </summary>
        public static void FindMeRoutine()
        {
            FindScanner.Start(null);
        }

        /// <summary>
        /// Called for each decoded scan while the test dialog's subscription is active; the page
        /// work is marshalled to the main thread because Xamarin.Forms navigation must run there.
        /// </summary>
        public static void OnScannedTestSuccess(string scannedData)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                Dialog screen = new Dialog(GenerateSuccessConnectionDialog(scannedData));
                await Navigation.PushAsync(screen);
                // Removes the page just under the new success dialog, which is the test dialog.
                // With a stack ending in Connected, Test, pushing Success makes Test the page at
                // Count - 2; removing it leaves Connected, Success, so Done on the success dialog
                // returns to the connected dialog.
                int prevPageIndex = Navigation.NavigationStack.Count - 2;
                Navigation.RemovePage(Navigation.NavigationStack[prevPageIndex]);
            });
        }

        /// <summary>
        /// Turns natural pairing on or off on Android; on other platforms the call does nothing.
        /// </summary>
        private static void UseNaturalPairing(bool UsePairing)
        {

            if (Device.RuntimePlatform == Device.Android)
            {
                if (UsePairing)
                {
                    App.DebugPrint("Calling EnableNaturalPairing() in DialogHelper...");
                    NaturalPairing.EnableNaturalPairing();
                }
                else
                {
                    App.DebugPrint("Calling DisableNaturalPairing() in DialogHelper...");
                    NaturalPairing.DisableNaturalPairing();
                }
            }
        }

        /// <summary>
        /// Handles the first device arrival of a pairing session: it stops listening, turns natural
        /// pairing off, announces the device, remembers its address and shows the connected dialog.
        /// </summary>
        public static void OnDeviceArrived(string deviceName, int batteryLevel, string bluetoothAddress, string guid)
        {
            // No longer subscribed to device arrivals so nothing shows up after connecting to 
            // the first one
            DeviceArrival.Unsubscribe(subscriber);

            UseNaturalPairing(false);

            // Device here is Xamarin.Forms.Device, which is why the model below is written as
            // Models.Device.
            Device.BeginInvokeOnMainThread(async () =>
            {
                // DeviceAdded carries a new model built from the arrival arguments, with the
                // display name doubling as FriendlyName and LastConnected set to the current local
                // time.
                new DeviceAdded
                {
                    Device = new Models.Device
                    {
                        BdAddr = bluetoothAddress,
                        Name = deviceName,
                        BatteryLevel = batteryLevel,
                        FriendlyName = deviceName,
                        Guid = guid,
                        LastConnected = DateTime.Now,
                    }
                }.Post(subscriber);

                // Read at click time by the register button of the connected dialog pushed next.
                DeviceAddress = bluetoothAddress;

                Dialog screen = new Dialog(GenerateConnectedDialog(deviceName));
                await Navigation.PushAsync(screen);
            });
        }

        /// <summary>
        /// Builds the waiting screen: a title, a spinning indicator and a cancel button that is
        /// added last so it sits at the bottom.
        /// </summary>
        public static StackLayout GenerateWaitingOnConnectionDialog()
        {

            Button cancelButton = new Button
            {
                BackgroundColor = GlobalConstants.DialogButtonBackgroundColor,
                TextColor = Color.White,
                Text = AppResources.dialog_connect_button_text,
                Margin = new Thickness(50,0),
                CornerRadius = 10
            };
            // Cancel stops listening for arrivals and turns natural pairing off before popping, so
            // a scanner that connects later does not push the connected dialog over another page.
            cancelButton.Clicked += async (object sender, EventArgs e) =>
            {
                DeviceArrival.Unsubscribe(subscriber);
                UseNaturalPairing(false);

                await Navigation.PopAsync();
            };

            StackLayout pairingStackLayout = new StackLayout
            {
                Margin = new Thickness(5),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Children =
                {
                    new Label
                    {
                        Text = AppResources.dialog_connect_title,
                        FontSize = GlobalConstants.DialogConnectedFontSize,
                        Margin = new Thickness(20,0),
                        TextColor = Color.Black,
                        HorizontalTextAlignment = TextAlignment.Center,
                    },
                    new ActivityIndicator
                    {
                        Margin = new Thickness(0,30),
                        Color = Color.Black,
                        IsRunning = true,
                        HeightRequest = 103,
                        WidthRequest = 103
                    }
                }
            };

            pairingStackLayout.Children.Add(cancelButton);
            return pairingStackLayout;
        }

        /// <summary>
        /// Builds the screen shown after a scanner connects: a title with the device name, a check
        /// image, then the test, register and done buttons in that order.
        /// </summary>
        private static StackLayout GenerateConnectedDialog(string deviceName)
        {
            Button testButton = new Button
            {
                Text = AppResources.dialog_connected_test_text,
                FontSize = GlobalConstants.DialogConnectedFontSize,
                Margin = new Thickness(50,0,50,10),
                BackgroundColor = Color.White,
                TextColor = GlobalConstants.DialogButtonBackgroundColor,
                CornerRadius = 10
            };

            Button registerButton = new Button
            {
                Text = AppResources.dialog_connected_register_text,
                FontSize = GlobalConstants.DialogConnectedFontSize,
                Margin = new Thickness(50,0,50,20),
                BackgroundColor = Color.White,
                TextColor = GlobalConstants.DialogButtonBackgroundColor,
                CornerRadius = 10
            };

            // Pushes the test dialog on top of this one; building that dialog is what subscribes
            // to decoded scans.
            testButton.Clicked += async (object sender, EventArgs e) =>
            {
                Dialog screen = new Dialog(GenerateTestDialog());
                await Navigation.PushAsync(screen);
            };

            // Logs a Register analytics event tagged with the wizard origin, then opens the
            // registration page for DeviceAddress in the browser.
            registerButton.Clicked += async (object sender, EventArgs e) =>
            {
                App.PostAnalytics("Register", new Dictionary<string, string>
                {
                    { "Origin", "Wizard" }
                });
                // DeviceAddress is concatenated as it is; if it is null, the scanner parameter is
                // left empty.
                string url = "https://support.vendor.example/registration/form2.html?scanner="+DeviceAddress;
                await DependencyService.Resolve<Services.IXamarinEssentials>().OpenAsync(new Uri(url));
            };

            StackLayout pairingStackLayout = new StackLayout
            {
                Margin = new Thickness(5, 2, 5, 5),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Children =
                {
                    new Label
                    {
                        // The resource text is appended directly after the device name, with no
                        // separator added here.
                        Text = deviceName + AppResources.dialog_connected_title,
                        FontSize = GlobalConstants.DialogConnectedFontSize,
                        Margin = new Thickness(20,0),
                        TextColor = Color.Black,
                        HorizontalTextAlignment = TextAlignment.Center,
                    },
                    new Image
                    {
                        Margin = new Thickness(0,5),
                        Source = "grayCheck.png",
                        HeightRequest = 99,
                        WidthRequest = 99
                    }
                }
            };

            pairingStackLayout.Children.Add(testButton);
            pairingStackLayout.Children.Add(registerButton);
            pairingStackLayout.Children.Add(GenerateDoneButton());

            return pairingStackLayout;
        }


        /// <summary>
        /// Builds the scan test screen. Building it subscribes to decoded data, and that
        /// subscription stays until a Done button on this dialog or the success dialog
        /// unsubscribes, so every scan in between calls OnScannedTestSuccess.
        /// </summary>
        public static StackLayout GenerateTestDialog()
        {
            DeviceDecodedData.Subscribe(subscriber, data => OnScannedTestSuccess(data.Data));

            StackLayout testStackLayout = new StackLayout
            {
                Margin = 5,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Children =
                {
                    new Label
                    {
                        Text = AppResources.test_dialog_text,
                        FontSize = GlobalConstants.DialogConnectedFontSize,
                        Margin = new Thickness(20,0),
                        TextColor = Color.Black,
                        HorizontalTextAlignment = TextAlignment.Center,
                    },
                    new Image
                    {
                        Margin = new Thickness(30,30),
                        Source = "barcodeTest.png",
                        HeightRequest = 103,
                        WidthRequest = 103
                    }
                }
            };
            testStackLayout.Children.Add(GenerateSimpleDoneButton());
            return testStackLayout;
        }

        /// <summary>
        /// Builds a looking-up screen whose cancel button pops it and then cancels the given token
        /// source, which may be null.
        /// </summary>
        public static StackLayout GenerateWaitingForManualRequestDialog(CancellationTokenSource tokenSource)
        {

            Button cancelButton = new Button
            {
                BackgroundColor = GlobalConstants.DialogButtonBackgroundColor,
                TextColor = Color.White,
                Text = "Cancel",
                Margin = new Thickness(50,30,50,0),
                CornerRadius = 10
            };
            cancelButton.Clicked += async (object sender, EventArgs e) =>
            {
                if (Navigation is not null)
                {
                    await Navigation.PopAsync();
                }
                // Cancellation runs after the pop finishes, and only when a token source was
                // passed.
                tokenSource?.Cancel();
            };

            StackLayout findMeStack = new StackLayout
            {
                Margin = 5,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Children =
                {
                    new Label
                    {
                        Text = AppResources.looking_up_info,
                        FontSize = GlobalConstants.DialogConnectedFontSize,
                        Margin = new Thickness(20,0,20,30),
                        TextColor = Color.Black,
                        HorizontalTextAlignment = TextAlignment.Center,
                    },
                    new ActivityIndicator
                    {
                        IsRunning = true,
                        Color = Color.FromHex(GlobalConstants.StandardBlueColor)
                    }
                }
            };
            findMeStack.Children.Add(cancelButton);

            return findMeStack;
        }

        /// <summary>
        /// Builds the find-me screen and starts a timer that repeats the find-me request every 1500
        /// ms from the moment the dialog is built until its page disappears, and again whenever the
        /// page appears.
        /// </summary>
        public static StackLayout GenerateFindMeDialog()
        {
            System.Timers.Timer FindMeTimer = new System.Timers.Timer(1500);
            FindMeTimer.AutoReset = true;
            // With AutoReset set, Elapsed fires repeatedly on a thread-pool thread; each tick
            // starts a new request without waiting for the previous one to finish.
            FindMeTimer.Elapsed += (sender, e) => FindMeRoutine();
            FindMeTimer.Start();

            Button okButton = new Button
            {
                BackgroundColor = GlobalConstants.DialogButtonBackgroundColor,
                TextColor = Color.White,
                Text = AppResources.find_me_dialog_got_it,
                Margin = new Thickness(50,0),
                CornerRadius = 10
            };
            okButton.Clicked += async (object sender, EventArgs e) =>
            {
                // The timer is stopped here in the OK handler, and when the page disappears by
                // any other way, such as the back button.
                FindMeTimer.Stop();
                await Navigation.PopAsync();
            };

            StackLayout findMeStack = new StackLayout
            {
                Margin = new Thickness(5,2,5,5),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Children =
                {
                    new Label
                    {
                        Text = AppResources.search_scanner_detail,
                        FontSize = GlobalConstants.DialogConnectedFontSize,
                        Margin = new Thickness(20,0),
                        TextColor = Color.Black,
                        HorizontalTextAlignment = TextAlignment.Center,
                    }
                }
            };
            findMeStack.Children.Add(okButton);
            // The dialog page holds the stack in its frame, so the page is two parents up.
            findMeStack.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(Element.Parent) && findMeStack.Parent?.Parent is Page page)
                {
                    page.Appearing += (s, a) => FindMeTimer.Start();
                    page.Disappearing += (s, a) => FindMeTimer.Stop();
                }
            };

            return findMeStack;
        }

        /// <summary>
        /// Builds the result screen for a test scan, showing the scanned text after the localized
        /// success prefix.
        /// </summary>
        private static StackLayout GenerateSuccessConnectionDialog(string scannedData)
        {
            Button scannerDoneButton = new Button
            {
                BackgroundColor = GlobalConstants.DialogButtonBackgroundColor,
                TextColor = Color.White,
                Text = AppResources.dialog_connected_button_text,
                Margin = new Thickness(50,0),
                CornerRadius =10
            };
            // Unsubscribes before popping, so further scans do not push more success dialogs after
            // this one closes.
            scannerDoneButton.Clicked += async (object sender, EventArgs e) =>
            {
                DeviceDecodedData.Unsubscribe(subscriber);
                await Navigation.PopAsync();
            };

            StackLayout pairingStackLayout = new StackLayout
            {
                Margin = new Thickness(5,2,5,5),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Children =
                {
                    new Label
                    {
                        Text = AppResources.success_dialog_text + scannedData,
                        FontSize = GlobalConstants.DialogConnectedFontSize,
                        Margin = new Thickness(20,0),
                        TextColor = Color.Black,
                        HorizontalTextAlignment = TextAlignment.Center,
                    },
                    new Image
                    {
                        Margin = new Thickness(0,5,0,50),
                        Source = "grayCheck.png",
                        HeightRequest = 99,
                        WidthRequest = 99
                    }
                }
            };
            pairingStackLayout.Children.Add(scannerDoneButton);
            return pairingStackLayout;
        }

        /// <summary>
        /// Done button for the test dialog: it drops the decoded-data subscription, then pops back
        /// to the connected dialog.
        /// </summary>
        private static Button GenerateSimpleDoneButton()
        {
            Button scannerDoneButton = new Button
            {
                BackgroundColor = GlobalConstants.DialogButtonBackgroundColor,
                TextColor = Color.White,
                Text = AppResources.dialog_connected_button_text,
                Margin = new Thickness(50,0),
                CornerRadius = 10
            };
            scannerDoneButton.Clicked += async (object sender, EventArgs e) =>
            {
                DeviceDecodedData.Unsubscribe(subscriber);
                await Navigation.PopAsync();
            };
            return scannerDoneButton;
        }

        private static Button GenerateDoneButton()
        {

            // Runs when the button is built, not when it is tapped, so pairing mode ends as soon
            // as the connected dialog is created.
            new PairingMode { Status = false }.Post(subscriber);
            Button scannerDoneButton = new Button
            {
                BackgroundColor = GlobalConstants.DialogButtonBackgroundColor,
                TextColor = Color.White,
                Text = AppResources.dialog_connected_button_text,
                Margin = new Thickness(50,0),
                CornerRadius = 10
            };
            // Only posts the details message; this handler neither pops nor pushes pages.
            scannerDoneButton.Clicked += (object sender, EventArgs e) =>
            {
                new DeviceDetailsNavigation().Post(subscriber);
            };
            return scannerDoneButton;
        }
    }
}
