/*
 * Shows a web page in a WebView under a timed progress bar, and swaps in a bundled HTML page when
 * navigation fails. The constructor sets the URL, starts the bar at 0.2 and warns if there is no
 * internet connection. OnAppearing animates the bar toward 0.9. The Navigating and Navigated
 * handlers, wired in the XAML, show and hide the bar.
 */
using System;
using System.IO;
using System.Reflection;
using companion_xamarin.Resources;
using companion_xamarin.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace companion_xamarin.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class SocketWebView : ContentPage
    {
        //NOTE: this is just a time value to show to user that we have initiated the navigation to the website, really, we don't know when it will actually load
        const float ProgressStartValue = 0.2f;
        /// <summary>
        /// The bar only animates up to 0.9, so it never reads as complete; the 900 passed with it
        /// to ProgressTo is a duration in milliseconds.
        /// </summary>
        const double ProgressIncrementTo = 0.9;
        const int ProgressTime = 900;

        private readonly IXamarinEssentials _xamarinEssentials;

        public SocketWebView(string webViewSource, string title = "")
        {
            InitializeComponent();
            SocketWebViewer.Source = webViewSource;

            // Must be resolved before Validate runs, because Validate calls it.
            _xamarinEssentials = DependencyService.Resolve<IXamarinEssentials>();
            WebViewProgress.Progress = ProgressStartValue;
            Validate();

            Title = title;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            WebViewProgress.ProgressTo(ProgressIncrementTo, ProgressTime, Easing.Linear); //NOTE: this increments the progress bar until the page is finished loading
        }

        protected void OnNavigating(object sender, WebNavigatingEventArgs e)
        {
            WebViewProgress.IsVisible = true;
        }

        protected void OnNavigated(object sender, WebNavigatedEventArgs e)
        {
            // Hidden after every finished navigation, whether it succeeded or failed.
            WebViewProgress.IsVisible = false;
            if (e.Result == WebNavigationResult.Failure)
            {
                // The source may not be a URL source, so the log falls back to generic text when
                // the cast gives null.
                UrlWebViewSource urlWebViewSource = SocketWebViewer.Source as UrlWebViewSource;
                App.DebugPrint($"Loading {(urlWebViewSource != null ? urlWebViewSource.Url : "a url")} returns: {e.Result}");

                // The resource name is the Content namespace prefix plus a localized file name
                // from AppResources. If no such resource exists, GetManifestResourceStream gives
                // null and the ?? throws rather than passing null to StreamReader.
                using (StreamReader streamReader = new StreamReader(typeof(App).GetTypeInfo().Assembly.
                                GetManifestResourceStream("companion_xamarin.Content." +
                                    AppResources.cannotReachWebsite_url) ??
                                throw new InvalidOperationException()))
                {
                    var noConnectionPage = streamReader.ReadToEnd();
                    HtmlWebViewSource html = new HtmlWebViewSource
                    {
                        Html = noConnectionPage
                    };

                    // Replaces the failed source with the fallback page's markup, which has been
                    // read fully into a string before the reader is disposed.
                    SocketWebViewer.Source = html;
                }
            }
        }

        private void Validate()
        {
            if (!_xamarinEssentials.IsConnectedToInternet())
            {
                DisplayAlert(AppResources.warning_message, AppResources.no_internet_connection_message, AppResources.ok_message);
            }
        }
    }
}
