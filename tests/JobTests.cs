/*
 * Drives the app end to end: each test starts a Driver on a new temporary directory, sends it text
 * commands such as tap, pick, toggle, type, menu, back, answer, connect and disconnect, and checks
 * the text each command gives back. The chained helpers ToMyDevices, PairD750 and PairedDetails
 * each build on the one before. Some state is process-wide rather than per app: the static
 * Analytics.Events list, Console.Out, the COMPANION_OFFLINE environment variable and the simulated
 * scanners, so the assembly turns off parallel test runs. The last few tests skip the driver and
 * call parsing, storage, grid layout, swipe validation and the capture service directly.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using companion_start;
using companion_xamarin.Helpers;
using companion_xamarin.Services;
using companion_xamarin.Views;
using companion_xamarin.Views.Controls;
using ElriZo.Capture;
using Microsoft.AppCenter.Analytics;
using PanCardView;
using PanCardView.Enums;
using wizard_xamarin.Models.Pages;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace companion_tests
{
    /// <summary>Each test starts the app afresh, with its own preferences, and drives it as a user would.</summary>
    public class JobTests : IDisposable
    {
        /// <summary>
        /// Bluetooth address of the simulated D750 scanner. Screens show its last bytes, "[C3D4]"
        /// in the connected dialog and "[B2C3D4]" in the device list, and Scanner finds the scanner
        /// by this address.
        /// </summary>
        const string D750 = "0005A1B2C3D4";
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets a new directory and an app
        /// with its own preferences; Dispose stops that app.
        /// </summary>
        readonly Driver driver = Driver.Start(Directory.CreateTempSubdirectory().FullName);

        public void Dispose() => driver.Dispose();

        /// <summary>Runs the commands in order and gives what the last one shows; none may fail.</summary>
        string Do(params string[] commands)
        {
            // With no commands the result is the empty string.
            string shown = "";
            foreach (var command in commands)
            {
                shown = driver.Execute(command);
                // Any reply that starts with "Cannot" is a failure, and the message names the
                // command that caused it.
                Assert.False(shown.StartsWith("Cannot"), command + ": " + shown);
            }
            return shown;
        }

        /// <summary>Runs the command and gives what the phone printed meanwhile, such as the pages its browser opened.</summary>
        string Printed(string command)
        {
            // Console.SetOut is process-wide, so this capture works only because tests never run
            // in parallel.
            var shown = Console.Out;
            var printed = new StringWriter();
            Console.SetOut(printed);
            try { Do(command); }
            finally { Console.SetOut(shown); }
            return printed.ToString();
        }

        /// <summary>Runs the checks with the phone offline, and brings it back online after.</summary>
        static void Offline(Action checks)
        {
            // Clearing the variable in finally keeps a failed check from leaving every later test
            // offline.
            Environment.SetEnvironmentVariable("COMPANION_OFFLINE", "1");
            try { checks(); }
            finally { Environment.SetEnvironmentVariable("COMPANION_OFFLINE", null); }
        }

        /// <summary>
        /// Three Next taps go through the welcome wizard and "Not now" dismisses its last prompt,
        /// as the first test confirms, ending on My devices.
        /// </summary>
        string ToMyDevices() => Do("tap NextButton", "tap NextButton", "tap NextButton", "tap Not now");

        string PairD750()
        {
            ToMyDevices();
            // Returns the text of the connected dialog that the pairing wizard's Finish opens.
            return Do("pick 0", "tap duraScan700", "pick 3", "tap NextButton", "tap FinishButton");
        }

        /// <summary>Pairs the D750 and takes the connected dialog's Done to its details.</summary>
        string PairedDetails()
        {
            PairD750();
            return Do("tap Done");
        }

        /// <summary>
        /// Both properties are looked up again on each access, so they always refer to the app the
        /// current test started.
        /// </summary>
        static SimulatedScanner Scanner => SimulatedScanners.Find(D750);
        static IDevicesService Devices => DependencyService.Resolve<IDevicesService>();

        [Fact]
        public void WelcomeWizardStepsToMyDevicesAndKeepsTheOptIn()
        {
            Assert.Contains("WelcomePage", Do("show"));
            Do("tap NextButton", "tap NextButton", "toggle 0");
            // The opt-in switch is stored as a preference, so the test reads the stored value
            // rather than the screen.
            Assert.Equal("True", DependencyService.Resolve<IXamarinEssentials>().PreferencesGet("AnonymousDataAgree", ""));
            var shown = Do("tap NextButton", "tap Not now");
            Assert.Contains("My devices", shown);
            Assert.Contains("Add new device", shown);
        }

        [Fact]
        public void EachMenuItemOpensItsPage()
        {
            ToMyDevices();
            // The menu command lists one item per line, and the test checks their order.
            Assert.Equal(new[] { "My devices", "Apps", "Buy devices", "Feedback", "App settings", "About" }, Do("menu").Split('\n'));
            Assert.Contains("Bonus apps", Do("menu Apps"));
            Assert.Contains("localhost:5080/store", Do("menu Buy devices"));
            Assert.Contains("AppSettingsView", Do("menu App settings"));
            Assert.Contains("Capture version: 1.0.0.0", Do("menu About"));
            Assert.Contains("Add new device", Do("menu My devices"));
        }

        [Fact]
        public void UsageDataSwitchDecidesWhetherMenuTapsAreTracked()
        {
            ToMyDevices();
            // Analytics.Events is shared by every test and only grows, so the test compares counts
            // taken before and after instead of absolute numbers, under the same lock the stub
            // uses.
            int TrackedAppsTaps()
            {
                Do("menu Apps");
                lock (Analytics.Events) return Analytics.Events.Count(e => e.Name == "Apps clicked");
            }
            var before = TrackedAppsTaps();
            Do("menu App settings", "toggle 0");
            // With tracking switched on, the tap is recorded: before + 1.
            Assert.Equal(before + 1, TrackedAppsTaps());
            Do("menu App settings", "toggle 0");
            // With tracking switched off again, the count stays at before + 1.
            Assert.Equal(before + 1, TrackedAppsTaps());
        }

        [Fact]
        public void FeedbackOpensItsLinkOnlyWhenOnline()
        {
            ToMyDevices();
            Assert.Contains("[browser] http://localhost:5080/feedback?version=2.0.0", Printed("menu Feedback"));
            Offline(() =>
            {
                Assert.DoesNotContain("[browser]", Printed("menu Feedback"));
                // While offline, the Feedback tap opens no browser and shows this message instead.
                Assert.Contains("There is no internet connection", Do("show"));
            });
        }

        [Fact]
        public void RevisionAnswerPicksThePairingWizard()
        {
            ToMyDevices();
            Assert.Contains("Does the label on your scanner show this revision", Do("pick 0", "tap socketScan800", "pick 0"));
            Do("tap No");
            // "No" leads to the wizard that turns on natural pairing. Going back and answering
            // "Yes" gives a wizard that does not.
            Assert.Contains("[pairing] natural pairing on", Printed("tap NextButton"));
            Do("back", "tap Yes");
            Assert.DoesNotContain("[pairing] natural pairing on", Printed("tap NextButton"));
            Assert.Contains("Scanner D750 [C3D4] is connected", Do("tap FinishButton"));
        }

        [Fact]
        public void LeavingThePairingWizardBeforeItsBarcodeKeepsTheScreenBrightness()
        {
            ToMyDevices();
            Do("pick 0", "tap duraScan700", "pick 3", "tap ExitButton");
            // Exiting before the barcode step must leave the brightness at 0.5 instead of raising
            // it.
            Assert.Equal(0.5f, DependencyService.Resolve<IBrightnessService>().GetBrightness());
        }

        [Fact]
        public void PairingAScannerAddsItAndOpensItsDetails()
        {
            Assert.Contains("Scanner D750 [C3D4] is connected", PairD750());
            Assert.True(Scanner.Connected);
            Assert.NotNull(Devices.GetDeviceFromDatabase(D750));
            var details = Do("tap Done");
            Assert.Contains("DeviceDetails", details);
            Assert.Contains("Beep on scan", details);
            // Going back shows the new entry in My devices, named with its last three address
            // bytes.
            Assert.Contains("D750 [B2C3D4]", Do("back"));
        }

        [Fact]
        public void DetailsShowTheRecordAndChangeTheScannersBeep()
        {
            PairedDetails();
            Do("back");
            var details = Do("pick 0");
            Assert.Contains("D750-0001", details);
            Assert.Contains("battery_75.png", details);
            Assert.Contains("[switch 1] on", details);
            Assert.Contains("[switch 1] off", Do("toggle 1"));
            // Turning switch 1 off writes 2 into the simulated scanner's DecodeAction property.
            Assert.Equal(2, (int)Scanner.Properties[CapturePropertyIds.DecodeAction]);
        }

        [Fact]
        public void ReadingTheScannersSettingsWritesNothingBack()
        {
            PairedDetails();
            Do("back");
            // The value is changed directly on the scanner. Opening the details must show it as on
            // without writing it back, so 5 must survive.
            Scanner.Properties[CapturePropertyIds.DecodeAction] = 5;
            Assert.Contains("[switch 0] on", Do("pick 0"));
            Assert.Equal(5, (int)Scanner.Properties[CapturePropertyIds.DecodeAction]);
        }

        [Fact]
        public void DetailsOfflineKeepTheStoredRecordAndSaySo()
        {
            PairedDetails();
            Do("back");
            Offline(() =>
            {
                // The serial comes from the record stored when the details first opened online.
                Assert.Contains("D750-0001", Do("pick 0"));
                Assert.Contains("An internet connection is needed to look up this scanner", Do("show"));
            });
        }

        [Fact]
        public void DetailsShowTheWebRecordOnFirstOpenAndOpenItsUpgrade()
        {
            var details = PairedDetails();
            Assert.Contains("D750-0001", details);
            // \s+ lets any spacing or line breaks separate a label from the [text] and [tap]
            // entries shown under it.
            Assert.Matches(@"Warranty status\s+\[text\] Expires on 06/30/2027\s+\[tap\] Buy extended care", details);
            Assert.Matches(@"Warranty type\s+\[text\] Standard warranty", details);
            Assert.Contains("[browser] http://localhost:5080/upgrade?serial=D750-0001", Printed("tap Upgrade available"));
        }

        [Fact]
        public void AScannerOnACarePlanIsNotOfferedOne()
        {
            ToMyDevices();
            // The scanner with this address is looked up as already on a care plan.
            var details = Do("pick 0", "type 0 0005A1B2C3D6", "tap Add", "pick 0");
            Assert.Contains("SocketCare extended warranty", details);
            Assert.DoesNotContain("Buy extended care", details);
        }

        [Fact]
        public void ScannerLeavingAndComingBackShowsOnItsDetails()
        {
            PairedDetails();
            // S700 is stored directly in the database so that it counts as a known device without
            // being paired.
            Devices.StoreDeviceInDatabase(new companion_xamarin.Models.Device { BdAddr = "0005A1B2C3D5" });
            Do("connect S700");
            // While D750's details are open, events from another scanner must not mark that page
            // disconnected.
            Assert.DoesNotContain("Disconnected", Do("disconnect S700"));
            Assert.Contains("Disconnected", Do("disconnect D750"));
            Assert.Contains("Beep on scan", Do("connect D750"));
        }

        [Fact]
        public void BasicModeWizardResetsTheScanner()
        {
            PairedDetails();
            Do("tap Basic mode", "tap NextButton");
            // The reset happens once, on the second Next of the basic mode wizard.
            Assert.Equal(1, Scanner.Resets);
            Assert.Contains("My devices", Do("tap NextButton", "tap FinishButton"));
        }

        [Fact]
        public void FindMeAsksTheScannerUntilItsDialogIsLeft()
        {
            PairedDetails();
            Do("tap Find scanner");
            // DataConfirmation appears on the scanner only after the find-me request reaches it.
            Assert.True(Scanner.Properties.ContainsKey(CapturePropertyIds.DataConfirmation));
            Do("back");
            // Removing it clears any request sent before leaving. The 2-second wait gives a
            // request that is still repeating time to set it again.
            Scanner.Properties.Remove(CapturePropertyIds.DataConfirmation);
            Thread.Sleep(2000);
            Assert.False(Scanner.Properties.ContainsKey(CapturePropertyIds.DataConfirmation));
        }

        [Fact]
        public void DeviceIssuesOffersTroubleshootingAndReplacement()
        {
            PairedDetails();
            var issues = Do("tap Having issues?");
            Assert.Contains("Device issues", issues);
            Assert.Contains("localhost:5080/troubleshooting", Do("tap Scanner troubleshooting"));
        }

        [Fact]
        public void RemovingADeviceTakesItOffMyDevices()
        {
            PairedDetails();
            Do("tap Remove device");
            Assert.Contains("My devices", Do("answer Yes"));
            Assert.Null(Devices.GetDeviceFromDatabase(D750));
        }

        [Fact]
        public void AnAddressThatIsNotHexIsRefused()
        {
            ToMyDevices();
            var shown = Do("pick 0", "type 0 00:05:A1:B2", "tap Add");
            Assert.Contains("Invalid Bluetooth address", shown);
            // Twelve hex digits without separators are accepted. The colon-separated form of the
            // same address is refused.
            Assert.True(BTHelper.IsBlueToothAddressTextValid(D750));
            Assert.False(BTHelper.IsBlueToothAddressTextValid("00:05:A1:B2:C3:D4"));
        }

        [Fact]
        public void AddingByAddressLooksTheScannerUp()
        {
            ToMyDevices();
            Assert.Contains("S700 [B2C3D5]", Do("pick 0", "type 0 0005A1B2C3D5", "tap Add"));
            // Adding by address also stores the serial returned by the lookup.
            Assert.Equal("S700-0002", Devices.GetDeviceFromDatabase("0005A1B2C3D5").SerialNumber);
        }

        [Fact]
        public void DeviceRecordIsParsedAndNamed()
        {
            // A minimal record with only the fields the parser reads.
            var detail = ScannerProperties.ParseJsonToDeviceDetail(
                "{\"IsRegistered\":true,\"Warranty\":{\"Description\":\"w\",\"EndDate\":\"2027-06-30\"},\"Product\":{\"Description\":\"ElriZo D750, x\",\"SerialNumber\":\"S1\"}}");
            Assert.True(detail.IsRegistered);
            Assert.Equal("S1", detail.SerialNumber);
            // The model name is taken from the product description, "ElriZo D750, x", and starts
            // with D750.
            Assert.StartsWith("D750", ScannerProperties.GetFinalScannerModelName("ElriZo D750, x"));
        }

        [Fact]
        public void StoredRecordsReadBackWithTheirIdAndStateInAnyCase()
        {
            var essentials = DependencyService.Resolve<IXamarinEssentials>();
            var storage = new ScannerStorage(essentials, new MasterAccess(essentials));
            // The address is stored in lower case. It must read back from either case, and the
            // connection flag saved under the upper-case key must be found with a lower-case
            // query.
            storage.Create(new companion_xamarin.Models.Device { BdAddr = "0005a1b2c3d7", Id = 7, SerialNumber = "S1" });
            essentials.PreferencesSet("0005A1B2C3D7.Connected", true);
            Assert.Equal(7, storage.Get("0005A1B2C3D7").Id);
            Assert.Equal("S1", storage.Get("0005a1b2c3d7").SerialNumber);
            Assert.True(storage.GetConnectionState("0005a1b2c3d7"));
        }

        [Fact]
        public void GridLaysItemsOutOnceItKnowsItsColumns()
        {
            var grid = new GridView { ItemTemplate = new DataTemplate(typeof(Label)) };
            // Setting ItemsSource from another thread before any column count is known must return
            // within 5 seconds instead of blocking.
            Assert.True(Task.Run(() => grid.ItemsSource = new[] { "a", "b", "c", "d" }).Wait(5000));
            grid.MaxColumns = 3;
            // 4 items in 3 columns need 2 rows (4 / 3 rounded up), and item 3 goes on row 3 / 3 =
            // 1.
            Assert.Equal(3, grid.ColumnDefinitions.Count);
            Assert.Equal(2, grid.RowDefinitions.Count);
            Assert.Equal(1, Grid.GetRow(grid.Children[3]));
        }

        [Fact]
        public void ASwipeForwardIsValidatedAsTheNextButtonIs()
        {
            var page = new DevicePairing(WizardType.RegularIOS);
            // The casts follow the page's layout: a ContentView holding a Grid whose first child
            // is the cards view.
            var cards = (CardsView)((Grid)((ContentView)page.Content).Content).Children[0];
            // In the stub's Swipe a Left swipe moves forward by one. The first page's validation
            // must refuse it, so the index stays at 0 both on the cards and in the helper.
            cards.Swipe(ItemSwipeDirection.Left);
            Assert.Equal(0, cards.SelectedIndex);
            Assert.Equal(0, ((CarouselViewHelper)page.BindingContext).CurrentIndex);
        }

        [Fact]
        public void CaptureServiceReadsItsDeviceInfo()
        {
            // Record.Exception gives null when reading DeviceInfo throws nothing.
            Assert.Null(Record.Exception(() => new CaptureService().DeviceInfo));
        }
    }
}
