/*
 * Stand-in for a Xamarin.Forms platform head (what Forms.Init does on a phone), for runs off a device:
 * platform services with one main-thread queue, timers and a ticker that post to it, the system
 * resources provider, phone idiom and screen info. Nothing is drawn.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.IO.IsolatedStorage;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace FormsPlatformStandIn
{
    public static class FormsPlatform
    {
        static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        static Thread mainThread;

        /// <summary>Installs the stand-in services; the thread that runs the queue is the main thread.</summary>
        public static void Init()
        {
            Device.PlatformServices = new PlatformServices();
            Device.Info = new PhoneInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            // The XAML loader's services (style sheet resources) are found among the loaded assemblies.
            _ = typeof(Xamarin.Forms.Xaml.Extensions).Assembly;
        }

        public static void Post(Action action) => queue.Add(action);

        /// <summary>Runs queued work on the main thread until nothing has arrived for <paramref name="quiet"/>.</summary>
        public static void RunUntilIdle(int quiet = 300, int max = 10000)
        {
            // The thread that runs the queue is the main thread, whichever thread that is now.
            mainThread = Thread.CurrentThread;
            var caller = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new MainContext());
            var started = DateTime.UtcNow;
            while ((DateTime.UtcNow - started).TotalMilliseconds < max && queue.TryTake(out var action, quiet))
            {
                try { action(); }
                catch (Exception ex) { Console.WriteLine("Error on main thread: " + ex); }
            }
            SynchronizationContext.SetSynchronizationContext(caller);
        }

        class MainContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => queue.Add(() => d(state));
            public override void Send(SendOrPostCallback d, object state)
            {
                if (Thread.CurrentThread == mainThread) d(state);
                else { var done = new ManualResetEventSlim(); queue.Add(() => { d(state); done.Set(); }); done.Wait(); }
            }
            public override SynchronizationContext CreateCopy() => this;
        }

        class PlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired => Thread.CurrentThread != mainThread;
            public string RuntimePlatform => Device.Android;
            /// <summary>
            /// The theme is always Light here, unlike a device head, which reports the phone's
            /// setting.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;
            public void BeginInvokeOnMainThread(Action action) => Post(action);
            public Ticker CreateTicker() => new QueueTicker();
            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
            public string GetHash(string input) => GetMD5Hash(input);
            public string GetMD5Hash(string input)
            {
                using (var md5 = MD5.Create())
                    return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(input))).Replace("-", "").ToLowerInvariant();
            }
            /// <summary>
            /// Named sizes are fixed numbers here and ignore the element type and useOldSizes,
            /// where a device head takes them from the platform.
            /// </summary>
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Micro: return 10;
                    case NamedSize.Small: return 12;
                    case NamedSize.Large: return 22;
                    case NamedSize.Title: return 24;
                    case NamedSize.Header: return 96;
                    case NamedSize.Subtitle: return 16;
                    case NamedSize.Caption: return 12;
                    case NamedSize.Body: return 16;
                    default: return 14;
                }
            }
            /// <summary>
            /// Every name gives Color.Default here, where a device head looks the name up among the
            /// platform's colours.
            /// </summary>
            public Color GetNamedColor(string name) => Color.Default;
            public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
            {
                using (var client = new HttpClient())
                    return new MemoryStream(await client.GetByteArrayAsync(uri, cancellationToken));
            }
            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException("No isolated storage off a device.");
            public void OpenUriAction(Uri uri) => Console.WriteLine("Open URL: " + uri);
            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Timer timer = null;
                timer = new Timer(_ => Post(() => { if (!callback()) timer.Dispose(); }), null, interval, interval);
            }
            public void QuitApplication() => Console.WriteLine("Application quit.");
            /// <summary>
            /// Views are not measured here: the size is the constraints capped at 100 by 40, where
            /// a device head measures the native view.
            /// </summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
                new SizeRequest(new Size(Math.Min(widthConstraint, 100), Math.Min(heightConstraint, 40)));
        }

        /// <summary>Animations finish on their next signal, posted to the main queue.</summary>
        class QueueTicker : Ticker
        {
            bool enabled;
            protected override void EnableTimer()
            {
                enabled = true;
                Post(Signal);
            }
            protected override void DisableTimer() => enabled = false;
            void Signal()
            {
                if (!enabled) return;
                // Each signal reports a huge elapsed time, so animations reach their end at once
                // instead of advancing frame by frame as on a device.
                SendSignals(100000);
                if (enabled) Post(Signal);
            }
        }

        class PhoneInfo : DeviceInfo
        {
            public override Size PixelScreenSize => new Size(1080, 1920);
            public override Size ScaledScreenSize => new Size(360, 640);
            public override double ScalingFactor => 3;
        }

        class SystemResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }
    }
}
