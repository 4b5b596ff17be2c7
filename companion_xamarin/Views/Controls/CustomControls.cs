/*
 * CustomWebView: the web view the PDF viewer hosts (the Droid head's CustomWebViewRenderer draws
 * it on Android). IPodConnectedDeviceView: the compact connected-device layout for small screens.
 * DisconnectedDeviceView: the device details header shown while the scanner is not connected.
 */
using Xamarin.Forms;

namespace companion_xamarin.Views.Controls
{
    public class CustomWebView : WebView
    {
        public static readonly BindableProperty UriProperty = BindableProperty.Create(nameof(Uri), typeof(string), typeof(CustomWebView));

        public string Uri
        {
            get => (string)GetValue(UriProperty);
            set => SetValue(UriProperty, value);
        }

        public string Url
        {
            get => (Source as UrlWebViewSource)?.Url;
            set => Source = value;
        }
    }

    public class IPodConnectedDeviceView : ContentView
    {
        public IPodConnectedDeviceView()
        {
            var name = new Label();
            name.SetBinding(Label.TextProperty, "SelectedDevice.FriendlyName");
            Content = name;
        }
    }

    public class DisconnectedDeviceView : ContentView
    {
        public DisconnectedDeviceView()
        {
            var name = new Label();
            name.SetBinding(Label.TextProperty, "SelectedDevice.FriendlyName");
            Content = new StackLayout { Children = { new Image { Source = "disconnectedScanner.png" }, name, new Label { Text = companion_xamarin.Resources.AppResources.disconnected_button_text } } };
        }
    }
}
