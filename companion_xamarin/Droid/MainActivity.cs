/*
 * Hosts the Xamarin.Forms app on Android and runs a Bluetooth flow that finds one scanner and
 * starts bonding with it. StartDiscovery, also reached through the IDiscoveryHelper call, first
 * makes sure the adapter is on, using a five-second watchdog and an adapter-state receiver. It
 * then makes sure fine-location permission is held, and InitiateDeviceDiscovery registers three
 * broadcast receivers and scans. The found receiver keeps the first device whose class and address
 * prefix match and cancels the scan; the finished receiver then clears old pairing, calls PairNow
 * and unregisters the receivers. The nested receivers reach the activity through the static
 * ActivityInstance and share the static DiscoveredScannerList and didFinishDiscovery.
 */
using Android.Bluetooth;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Support.V7.App;
using Android.Views;
using companion_xamarin.Helpers;
using companion_xamarin.Resources;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;

namespace companion_xamarin.Droid
{
    /// <summary>
    /// Wraps one BluetoothDevice; inside MainActivity the name Scanner binds to the nested class of
    /// the same shape instead.
    /// </summary>
    public class Scanner
    {
        public BluetoothDevice device { get; set; }
    }

	[Android.App.Activity(Label = "Companion",
	   Icon = "@mipmap/icon",
	   Theme = "@style/MainTheme",
	   MainLauncher = true,
	   ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
	public class MainActivity : Xamarin.Forms.Platform.Android.FormsAppCompatActivity, IDialogInterfaceOnDismissListener, IDiscoveryHelper
	{
        public bool PerformingSdp = false;
		/// <summary>
		/// Request codes matched in OnRequestPermissionsResult; any other code falls to its
		/// all-permissions branch.
		/// </summary>
		public static readonly int REQUEST_LOCATION = 1;
		public static readonly int REQUEST_STORAGE = 0;
		/// <summary>
		/// Static so the nested broadcast receivers, which hold no activity reference of their own,
		/// can fill and read it; cleared at each new scan.
		/// </summary>
		public static List<Scanner> DiscoveredScannerList = new List<Scanner>();
        /// <summary>
        /// Set once the finished receiver starts pairing, so a repeated finished broadcast does not
        /// pair again; reset by InitiateDeviceDiscovery.
        /// </summary>
        public static bool didFinishDiscovery = false;

		public bool OkToAdvance = true;

		private string[] RequiredPermissions = new string[]
		{
			Android.Manifest.Permission.AccessFineLocation,
			Android.Manifest.Permission.ReadExternalStorage,
			Android.Manifest.Permission.WriteExternalStorage,
			Android.Manifest.Permission.AccessCoarseLocation,
			Android.Manifest.Permission.Internet,
			Android.Manifest.Permission.Bluetooth,
			Android.Manifest.Permission.BluetoothAdmin,
			Android.Manifest.Permission.AccessNetworkState
		};

		private bool ScannerSupportsAcc = false;

		private Android.Views.View layout;
		private App companionApp;

		/// <summary>
		/// Set in OnCreate; the receivers, dialogs and permission requests all go through it, so it
		/// must be set before any of them run.
		/// </summary>
		public static MainActivity ActivityInstance { get; set; }

		/// <summary>
		/// Writes to the console with a timestamp formatted as hours:minutes:seconds:milliseconds.
		/// </summary>
		public static void DebugPrint(string message)
		{
			DateTimeOffset TimeNow = DateTimeOffset.Now;
			Console.WriteLine($"[COMPANION2 MAINACTIVITY] {TimeNow.ToString("HH:mm:ss:fff")}: {message}");
		}
		

		/// <summary>
		/// Closes the capture service, waits one second, starts it again, then restarts the Forms
		/// app's capture client if the app exists. The start and client-restart calls are not
		/// awaited, so true is returned once they have been begun.
		/// </summary>
		private async Task<Boolean> RestartServiceAsync()
		{
			DebugPrint("About to call CloseCaptureService...");
            MyApplication.ApplicationInstance.CloseCaptureService();

			DebugPrint("About to call Task.Delay(1000)...");
            await Task.Delay(TimeSpan.FromSeconds(1));

			DebugPrint("About to call StartCaptureService...");
            MyApplication.ApplicationInstance.StartCaptureServiceAsync();

            if (companionApp != null)
            {
                DebugPrint("About to call companionApp.RestartCaptureClientAsync()...");
                companionApp.RestartCaptureClientAsync();
            }

			return true;
		}

		/// <summary>
		/// True only if the array is non-empty and every entry is Granted; e.g. [Granted, Denied]
		/// logs one grant and returns false at the second entry, and an empty array returns false
		/// at once.
		/// </summary>
		public bool VerifyPermissions(Permission[] GrantResults)
		{
			DebugPrint("Begin VerifyPermissions, number of permissions= " + GrantResults.Length);

			if (GrantResults.Length < 1)
			{
				return false;
			}


			foreach (var perm in GrantResults)
			{
				if (perm != Permission.Granted)
                {
                    DebugPrint("Found a permission != Granted, exiting!");
                    return false;
                }
                DebugPrint("Found a permission == Granted.");
            }

			DebugPrint("All permissions == Granted, exiting.");
			return true;
		}

		/// <summary>
		/// Shows a dialog that cannot be dismissed; its only button kills the app's process, so a
		/// denial ends the app. Returns true once the dialog is shown.
		/// </summary>
		private bool ShowPermissionsFailed(string FailureMessage)
		{
			new AlertDialog.Builder(this)
				.SetTitle(AppResources.cannot_continue)
				.SetMessage(FailureMessage)
				.SetCancelable(false)
				.SetPositiveButton(
				 AppResources.ok_message,
				 (senderAlert, args) =>
				 {
					 Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
				 }).Show();

			return true;
		}

		/// <summary>
		/// Non-cancelable notice whose OK button only closes it; the user must repeat the action
		/// that needed the permission.
		/// </summary>
		private bool ShowPermissionGranted(string successMessage)
		{
			new AlertDialog.Builder(this)
				.SetTitle(AppResources.permission_was_granted)
				.SetMessage(successMessage)
				.SetCancelable(false)
				.SetPositiveButton(
				AppResources.ok_message,
				(senderAlert, args) =>
				{
				}).Show();

			return true;
		}

		/// <summary>
		/// Only grantResults[0] is checked for the location and storage codes, so those requests
		/// must ask for exactly one permission. An empty array, from an interrupted request, counts
		/// as denied.
		/// </summary>
		public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
		{
			base.OnRequestPermissionsResult(requestCode, permissions, grantResults);

			if (requestCode == REQUEST_LOCATION)
			{
				if (grantResults.Length > 0 && grantResults[0] == Permission.Granted)
				{
					StartDiscovery();
				}
				else
				{
					ShowPermissionsFailed(AppResources.cannot_run_permissions);
				}
			}
			else if (requestCode == REQUEST_STORAGE)
			{
				if (grantResults.Length > 0 && grantResults[0] == Permission.Granted)
				{
					ShowPermissionGranted(AppResources.tap_share_again);
				}
				else
				{
					ShowPermissionsFailed(AppResources.cannot_run_permissions);
				}
			}
			else
			{
				// Any other request code: every returned result must be Granted before the capture
				// service is restarted and the app reloaded.
				if (VerifyPermissions(grantResults))
				{
                    DebugPrint("About to call RestartServiceAsync()...");
                    RestartServiceAsync();

                    DebugPrint("About to load Companion App...");
                    LoadApplication(companionApp);
                }
				else
				{
					ShowPermissionsFailed(AppResources.cannot_run_permissions);
				}
			}

            // Forwarded so permission requests made through Xamarin.Essentials also receive their
            // results.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }


		public void OnDismiss(IDialogInterface arg0)
		{
			DebugPrint("OnDismiss() was called.");
		}


		protected override void OnCreate(Bundle savedInstanceState)
		{
			// Layout resources are set before base.OnCreate, which uses them to build the Forms
			// tab bar and toolbar.
			TabLayoutResource = Resource.Layout.Tabbar;
			ToolbarResource = Resource.Layout.Toolbar;

			base.OnCreate(savedInstanceState);
			// Set before the receivers are created and the app loaded, since both of those paths
			// use the static instance.
			ActivityInstance = this;
            InitBluetoothReceivers();
			Xamarin.Essentials.Platform.Init(this, savedInstanceState);
			global::Xamarin.Forms.Forms.Init(this, savedInstanceState);

            layout = FindViewById(Android.Resource.Id.Content);
			// Registered before App is constructed so shared code that resolves IDiscoveryHelper
			// gets this activity.
			Xamarin.Forms.DependencyService.RegisterSingleton<IDiscoveryHelper>(this);
			companionApp = new App();
			LoadApplication(companionApp);

			// Phones are held in portrait; other idioms may rotate.
			if (Xamarin.Forms.Device.Idiom == Xamarin.Forms.TargetIdiom.Phone)
			{
				RequestedOrientation = ScreenOrientation.Portrait;
			}
		}

		/// <summary>
		/// Because the activity declares Orientation and ScreenSize changes, Android calls this
		/// instead of recreating the activity; on a phone any portrait or landscape change re-locks
		/// portrait, and other orientation values are ignored.
		/// </summary>
		public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
		{
			base.OnConfigurationChanged(newConfig);
			switch (newConfig.Orientation)
			{
				case Android.Content.Res.Orientation.Portrait:
				case Android.Content.Res.Orientation.Landscape:
					if (Xamarin.Forms.Device.Idiom == Xamarin.Forms.TargetIdiom.Phone)
					{
						LockRotation(Android.Content.Res.Orientation.Portrait);
					}
					break;
				default:
					return;
			}
		}

		/// <summary>
		/// Maps a configuration orientation to the requested screen orientation; values other than
		/// portrait and landscape leave it unchanged.
		/// </summary>
		private void LockRotation(Android.Content.Res.Orientation orientation)
		{
			switch (orientation)
			{
				case Android.Content.Res.Orientation.Portrait:
					RequestedOrientation = ScreenOrientation.Portrait;
					break;
				case Android.Content.Res.Orientation.Landscape:
					RequestedOrientation = ScreenOrientation.Landscape;
					break;
			}
		}

		
		/// <summary>
		/// Null on a device without Bluetooth; StartDiscovery checks for that before using it.
		/// </summary>
		public BluetoothAdapter BtAdapter = BluetoothAdapter.DefaultAdapter;

		void IDiscoveryHelper.DiscoverAndPair() => DiscoverAndPair();

		/// <summary>
		/// Starts the adapter-check, permission and scan chain and returns at once; bonding happens
		/// later in the broadcast receivers, so true is returned without waiting for any pairing.
		/// </summary>
		public bool DiscoverAndPair()
		{
			bool IsPaired = true;

			DebugPrint("Begin DiscoveryHelper_Android.DiscoverAndPair().");

			StartDiscovery();    // Do a fresh discovery.

			DebugPrint("End DiscoveryHelper_Android.DiscoverAndPair(), returning " + (IsPaired ? "true" : "false") + ".");
			return IsPaired;
		}

        /// <summary>
        /// Retry goes straight to InitiateDeviceDiscovery, skipping the adapter-state and
        /// permission checks; Cancel only closes the dialog.
        /// </summary>
        private void HandleNoScanner()
        {
			new AlertDialog.Builder(ActivityInstance)
							.SetTitle(AppResources.no_scanner_title)
							.SetMessage(AppResources.no_scanner_msg)
							.SetCancelable(false)
							.SetPositiveButton(AppResources.retry, (senderAlert, args) => {
								DebugPrint("About to begin device discovery.");
								InitiateDeviceDiscovery();
							})
							.SetNegativeButton(AppResources.cancel, (senderAlert, args) => {  })
							.Show();
        }

		/// <summary>
		/// A running scan is cancelled before the receivers are registered and the list cleared, so
		/// the new scan starts with no kept scanner and didFinishDiscovery reset. Each call
		/// registers the three receivers; the finished receiver unregisters them.
		/// </summary>
		public void InitiateDeviceDiscovery()
		{
			DebugPrint("About to begin device discovery.");
			didFinishDiscovery = false;

			BtAdapter.CancelDiscovery();

			DebugPrint("Register the broadcast receivers.");
			ActivityInstance.RegisterReceiver(BTStartReceiver, new IntentFilter(BluetoothAdapter.ActionDiscoveryStarted));
			ActivityInstance.RegisterReceiver(BTFinishedReceiver, new IntentFilter(BluetoothAdapter.ActionDiscoveryFinished));
			ActivityInstance.RegisterReceiver(BTFoundReceiver, new IntentFilter(BluetoothDevice.ActionFound));

			DiscoveredScannerList.Clear();
			BtAdapter.StartDiscovery();
		}

		/// <summary>
		/// Explains why location is needed; only OK issues the request, with REQUEST_LOCATION so
		/// the result returns to OnRequestPermissionsResult. The dialog is cancelable, and
		/// cancelling it makes no request.
		/// </summary>
		public void ShowLocationPermissionJustification()
		{
			new AlertDialog.Builder(ActivityInstance)
                     .SetTitle(AppResources.bt_not_off_title)
			         .SetIcon(Resource.Drawable.socket_small)
			         .SetMessage(AppResources.permission_location_rationale)
			         .SetPositiveButton(
				               AppResources.ok_message,
				               (senderAlert, args) => {
					            DebugPrint("OK tapped in ShowLocationPermissionJustification().");
					            ActivityCompat.RequestPermissions(ActivityInstance, new []{
							                                                         Android.Manifest.Permission.AccessFineLocation 
							                                                     	}, REQUEST_LOCATION);
				               }).Show();
		}

		public void RequestLocationPermission()
		{
			DebugPrint("Start RequestLocationPermission()");
			// Android returns true here after the user has denied the permission before without
			// choosing not to be asked again; in that case the rationale dialog comes first.
			if (ActivityCompat.ShouldShowRequestPermissionRationale(ActivityInstance, Android.Manifest.Permission.AccessFineLocation))
			{
				DebugPrint("ShouldShowRequestPermissionRationale = true");
				ShowLocationPermissionJustification();
			}
			else
			{
				DebugPrint("ShouldShowRequestPermissionRationale = false");
				ActivityCompat.RequestPermissions(ActivityInstance, new[]
				{
					Android.Manifest.Permission.AccessFineLocation
				}, REQUEST_LOCATION);
			}
			DebugPrint("End RequestLocationPermission()");
		}

		/// <summary>
		/// Bonds with the first kept device, trying CreateBond up to 10 times. A true result means
		/// bonding was started, not finished, and the entry is then removed; if every attempt fails
		/// the entry stays in the list.
		/// </summary>
		public void PairNow()
		{
			DebugPrint("Begin PairNow().");
			if (DiscoveredScannerList.Count == 0)
			{
				DebugPrint("PairNow() was called without any devices in the discovery list.");
				return;
			}

			for (int i=0; i<10; i++)
			{
				DebugPrint($"Attempt {i} to bond to the discoverable scanner.");
				if (DiscoveredScannerList[0].device.CreateBond())
				{
					DebugPrint("Attempt to initiate bonding succeeded.");
					DebugPrint("About to remove device from the DiscoveredScannerList[].");
					DiscoveredScannerList.RemoveAt(0);
					DebugPrint("Device was removed from the DiscoveredScannerList[] successfully.");
					return;
				}
				DebugPrint("Attempt to initiate bonding failed.");
				// Blocks the calling thread; ten failed attempts add 10 × 250 ms = 2.5 s.
				Thread.Sleep(TimeSpan.FromMilliseconds(250));
			}
		}

		/// <summary>
		/// Retry starts a new scan through InitiateDeviceDiscovery; Cancel leaves discovery
		/// stopped.
		/// </summary>
		[Obsolete]
		public void ShowTooManyScanners() {

			new AlertDialog.Builder(ActivityInstance)
			         .SetTitle(AppResources.multiple_scanners_found_title)
			         .SetIcon(Resource.Drawable.socket_small)
			         .SetMessage(AppResources.multiple_scanners_found_message)
			         .SetPositiveButton(
				               AppResources.retry,
				               (senderAlert, args) => {
					            DebugPrint("Attempt to start discovery again.");
					            InitiateDeviceDiscovery();
				               })
			         .SetNegativeButton(AppResources.cancel, (senderAlert, args) => { } )
			         .Show();
		}

		/// <summary>
		/// Shown by the watchdog when the adapter has not reported On within five seconds; Retry
		/// starts a new watchdog before asking the adapter to enable again, so the state receiver
		/// is registered in time for the On broadcast.
		/// </summary>
		[Obsolete]
		public void ShowBtDidNotTurnOn()
		{
			new AlertDialog.Builder(ActivityInstance)
			         .SetTitle(AppResources.bt_not_on_title)
			         .SetIcon(Resource.Drawable.socket_small)
			         .SetMessage(AppResources.bt_not_on_message)
			         .SetPositiveButton(
				               AppResources.retry,
				               (senderAlert, args) => {
					            DebugPrint("Attempt to enable Bluetooth again.");
					            ActivityInstance.StartBluetoothWatchdog();
					            BtAdapter.Enable();
				               })
			         .SetNegativeButton(AppResources.cancel, (senderAlert, args) => { })
			         .Show();
		}

		/// <summary>
		/// Created in InitBluetoothReceivers; the first three are registered per scan in
		/// InitiateDeviceDiscovery, and the adapter-state one by StartBluetoothWatchdog.
		/// </summary>
		public MyBluetoothDiscoveryStartedReceiver        BTStartReceiver;
		public MyBluetoothDiscoveryFinishedReceiver       BTFinishedReceiver;
		public MyBluetoothDiscoveryFoundReceiver          BTFoundReceiver;
		public MyBluetoothAdapterStateReceiver            BTAdapterStateReceiver;

		/// <summary>
		/// Pairs a found device with the discovery list; this nested class is the Scanner that
		/// DiscoveredScannerList holds.
		/// </summary>
		public class Scanner
		{
			public BluetoothDevice device { get; set; }
		}

		public class MyBluetoothDiscoveryFoundReceiver : BroadcastReceiver
		{
			/// <summary>
			/// True if the device address starts with any prefix in the bdaddr prefix string-array
			/// resource, ignoring case, e.g. address AA:BB:CC:DD:EE:FF matches prefix aa:bb; false
			/// for an empty array.
			/// </summary>
			private bool DeviceHasSocketBdAddrPrefix(BluetoothDevice device)
			{
				string[] bdaddrPrefixes = ActivityInstance.Resources.GetStringArray(Resource.Array.elrizo_bdaddr_prefixes);
				bool hasPrefix = false;
				foreach (String prefix in bdaddrPrefixes)
				{
                    if (device.Address.StartsWith(prefix, true, new CultureInfo("en-US")))
                    {
						hasPrefix = true;
						break;
					}
				}

				return hasPrefix;
			}

			public override void OnReceive(Android.Content.Context context, Intent intent)
			{
				if (intent.Action == BluetoothDevice.ActionFound)
				{
					DebugPrint("Bluetooth device found started.");
					BluetoothDevice device = (BluetoothDevice)intent.GetParcelableExtra(BluetoothDevice.ExtraDevice);

					string deviceInfo = device.BluetoothClass.ToString();
					DebugPrint("Bluetooth device found: " + device.Address + " COD:" + deviceInfo + ".");

					// Keeps a device only if its major class is Uncategorized, its address prefix
					// matches and nothing is kept yet, so this receiver adds at most one device
					// per scan.
					if ((device.BluetoothClass.MajorDeviceClass == MajorDeviceClass.Uncategorized) && (DiscoveredScannerList.Count == 0) && (DeviceHasSocketBdAddrPrefix(device)))
					{
						DebugPrint("Socket Scanner Bluetooth device discovered: " + device.Name + " COD: " + deviceInfo);

						DiscoveredScannerList.Add(new Scanner());

						DiscoveredScannerList[DiscoveredScannerList.Count - 1].device= device;
						DebugPrint("Discovered device added to list, count is: " + DiscoveredScannerList.Count);

						// Ending the scan early makes Android broadcast the discovery-finished
						// action, which hands the kept device to the finished receiver.
						BluetoothAdapter.DefaultAdapter.CancelDiscovery();
					}
				}   //End - if (intent.Action == Android.Bluetooth.BluetoothDevice.ActionFound)
			}
		}

		public class MyBluetoothAdapterStateReceiver : BroadcastReceiver
		{
			public override void OnReceive(Android.Content.Context context, Intent intent)
			{
				if (intent.Action == BluetoothAdapter.ActionStateChanged)
				{
					DebugPrint("Bluetooth adapter state change started.");

					// int.MinValue is the default for a missing state extra, and it lands in the
					// default branch.
					switch (intent.GetIntExtra(BluetoothAdapter.ExtraState, int.MinValue))
					{
						case (int)State.Off:
							DebugPrint("Bluetooth off");

							try
							{
								// On Off this receiver removes itself; if it is no longer
								// registered, UnregisterReceiver throws and the exception is only
								// logged.
								ActivityInstance.UnregisterReceiver(ActivityInstance.BTAdapterStateReceiver);
							}
							catch (Exception ex)
							{
								DebugPrint("Exception in OnReceive: " + ex);
							}

							break;
						case (int)State.TurningOff:
							DebugPrint("Turning Bluetooth off...");

							break;
						case (int)State.On:
							DebugPrint("Bluetooth on");

							// Stopping the watchdog also unregisters this receiver; discovery then
							// continues with the permission check.
							ActivityInstance.StopBluetoothWatchdog();
							ActivityInstance.DoCheckPermissionsAndDiscover();

							break;
						case (int)State.TurningOn:
							DebugPrint("Turning Bluetooth on...");

							break;
						default:
							DebugPrint("Bluetooth unknown state change");
							break;
					}
				}
			}
		}

		public class MyBluetoothDiscoveryStartedReceiver : BroadcastReceiver
		{
			public override void OnReceive(Android.Content.Context context, Intent intent)
			{
				if (intent.Action == BluetoothAdapter.ActionDiscoveryStarted)
				{
					DebugPrint("Bluetooth device discovery started.");
				}
			}
		}

		public class MyBluetoothDiscoveryFinishedReceiver : BroadcastReceiver
		{
			[Obsolete]
			public override void OnReceive(Android.Content.Context context, Intent intent)
			{
				// Runs after every scan, whether it ran to its end or was cancelled by the found
				// receiver.
				if (intent.Action == BluetoothAdapter.ActionDiscoveryFinished)
				{
					DebugPrint("Bluetooth device discovery finished.");
					int listCount = DiscoveredScannerList.Count;
					if (listCount > 1)     // Found too many scanners??!? Exit and inform the user.
					{
						// More than one entry: the list is emptied and the user is offered a
						// retry.
						DiscoveredScannerList.Clear();
						ActivityInstance.ShowTooManyScanners();
					}
					else if ((listCount > 0) && (!didFinishDiscovery))     // Found the scanner; pair with it!
					{
						// Set before pairing so a second finished broadcast in the same cycle
						// skips this branch.
						didFinishDiscovery = true;

						BluetoothDevice device = DiscoveredScannerList[0].device;
						DebugPrint("Attempt to remove any existing pairing info.");
						// Calls BluetoothDevice's removeBond through Java reflection to drop any
						// earlier pairing before PairNow bonds again.
						device.Class.GetMethod("removeBond", null).Invoke(device, null);

						DebugPrint("DiscoveryFinishedReceiver is calling PairNow() with DiscoveredScannerList.Count = " + listCount);
						ActivityInstance.PairNow();
					}

					// Unregistered in every case, including an empty list, so each
					// InitiateDeviceDiscovery call must register them again.
					DebugPrint("Unregister the broadcast receivers.");
					ActivityInstance.UnregisterReceiver(ActivityInstance.BTStartReceiver);
					ActivityInstance.UnregisterReceiver(ActivityInstance.BTFinishedReceiver);
					ActivityInstance.UnregisterReceiver(ActivityInstance.BTFoundReceiver);
				}
			}
		}

		/// <summary>
		/// Creates the four receivers on each OnCreate without registering them; GC.Collect forces
		/// a full collection first.
		/// </summary>
		[Obsolete]
        public void InitBluetoothReceivers()
        {
			GC.Collect();
			BTStartReceiver = new MyBluetoothDiscoveryStartedReceiver();
            BTFinishedReceiver = new MyBluetoothDiscoveryFinishedReceiver();
            BTFoundReceiver = new MyBluetoothDiscoveryFoundReceiver();
            BTAdapterStateReceiver = new MyBluetoothAdapterStateReceiver();
        }

		/// <summary>
		/// Non-null only while a watchdog is pending; StopBluetoothWatchdog clears it.
		/// </summary>
		System.Timers.Timer BluetoothStateChangeWatchdog;
		[Obsolete]
		public void StartBluetoothWatchdog()
		{
			// The watchdog is a one-shot 5 s timer. If the adapter has not reported On by then,
			// the failure dialog is shown. A watchdog already running is stopped and replaced.
			BluetoothStateChangeWatchdog?.Stop();
			BluetoothStateChangeWatchdog = new System.Timers.Timer();
			BluetoothStateChangeWatchdog.Interval = 5000;
			BluetoothStateChangeWatchdog.AutoReset = false;

            try
            {
                // A failure to register is logged, and the timer still starts.
                ActivityInstance.RegisterReceiver(BTAdapterStateReceiver, new IntentFilter(BluetoothAdapter.ActionStateChanged));
            }
            catch (Exception ex)
            {
                DebugPrint("Exception in StartBluetoothWatchdog: " + ex);
            }

			DebugPrint("Begin StartBluetoothWatchdog.");
			// Elapsed runs on a thread-pool thread, not the UI thread.
			BluetoothStateChangeWatchdog.Elapsed += (sender, e) => 
			{
				// Provide UI updates from primary/UI thread.
				ActivityInstance.RunOnUiThread(
					() =>
					{
						DebugPrint("BluetoothWatchdog timer fired.");

						// Stopping first unregisters the adapter-state receiver, so a later On
						// broadcast no longer starts discovery; the Retry button registers it
						// again.
						StopBluetoothWatchdog();
						ShowBtDidNotTurnOn();
					}
				);
			};
			BluetoothStateChangeWatchdog.Start();
		}

		/// <summary>
		/// Does nothing when no watchdog is pending; otherwise stops the timer, clears it and
		/// unregisters the adapter-state receiver, logging any exception that raises.
		/// </summary>
		public void StopBluetoothWatchdog()
		{
			DebugPrint("Begin StopBluetoothWatchdog.");
			if (BluetoothStateChangeWatchdog != null)
			{
				DebugPrint("Stop and kill BluetoothWatchdog.");
				BluetoothStateChangeWatchdog.Stop();
				BluetoothStateChangeWatchdog = null;

                try
                {
                    ActivityInstance.UnregisterReceiver(BTAdapterStateReceiver);
                }
                catch (Exception ex)
                {
                    DebugPrint("Exception in StopBluetoothWatchdog: " + ex);
                }
            }
		}

		/// <summary>
		/// Returns before the check runs: the new thread only posts the work to the UI thread,
		/// where missing fine-location permission leads to a request and a granted one starts the
		/// scan.
		/// </summary>
		public void DoCheckPermissionsAndDiscover()
		{

			DebugPrint("Start DoCheckPermissionsAndDiscover.");

			new Thread(new ThreadStart(delegate
				{
					// Provide UI updates from primary/UI thread.
					ActivityInstance.RunOnUiThread(() =>
			        {
				        // In Android M (i.e, Android 6.0, i.e, version 23+), we need to request location permission
				        // because BluetoothAdapter.StartDiscovery() will cause any app to receive the callback to
				        // BroadcastReceiver for BluetoothDevice.ActionFound and this will continue for 12+ seconds,
				        // until BluetoothAdapter.ActionDiscoveryFinished!
				        // It's also important to remember we cannot perform remote and local SDP, from Marshmallow on.
				        if (ContextCompat.CheckSelfPermission(ActivityInstance, Android.Manifest.Permission.AccessFineLocation) != Permission.Granted)
				        {
					        DebugPrint("Location permission not granted, so requesting permission.");
					        RequestLocationPermission();
				        }
				        else
				        {
							InitiateDeviceDiscovery();   // Start device discovery again
				        }
					});  //End - ActivityInstance.RunOnUiThread(() =>
				})    //End - new ThreadStart(delegate
			).Start();
		}

		/// <summary>
		/// If Bluetooth is off, the watchdog and state receiver are set up before Enable, so the On
		/// broadcast continues to DoCheckPermissionsAndDiscover; otherwise that check runs at once.
		/// </summary>
		[Obsolete]
		public void StartDiscovery()
		{
			if (ActivityInstance.BtAdapter != null)
			{
				DebugPrint("About to test if Bluetooth is off.");
				if (BTHelper.IsBluetoothOff())
				{
					DebugPrint("Bluetooth is OFF, so installing receiver and enabling adapter.");
                    ActivityInstance.StartBluetoothWatchdog();
					ActivityInstance.BtAdapter.Enable();
				}
				else
				{

					ActivityInstance.DoCheckPermissionsAndDiscover();
				}
			}
			else
			{
				DebugPrint("MainActivity.ActivityInstance.BtAdapter is null.");
			}
		}
	}
}
