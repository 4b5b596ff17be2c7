/*
 * Renders the shared CustomWebView on Android by opening the pdf.js viewer page bundled in the app
 * assets and pointing it at a PDF in the assets' Content folder, named by the view's Uri.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using companion_xamarin.Views.Controls;
using Android.Webkit;
using Android.Content;
using System.Net;

[assembly: ExportRenderer(typeof(companion_xamarin.Views.Controls.CustomWebView), typeof(companion_xamarin.Droid.CustomRenderers.CustomWebViewRenderer))]

namespace companion_xamarin.Droid.CustomRenderers
{
    public class CustomWebViewRenderer : WebViewRenderer
    {
        public CustomWebViewRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.WebView> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
            {
                var baseUrl = "file:///android_asset/Content/";
                var customWebView = Element as CustomWebView;
                // Lets the viewer page, itself loaded from a file URL, read the PDF from another
                // file URL.
                Control.Settings.AllowUniversalAccessFromFileURLs = true;
                // Only the file name is URL-encoded, so spaces or ampersands stay inside the file
                // parameter; for Uri "a b.pdf" the parameter ends in Content/a+b.pdf.
                Control.LoadUrl($@"file:///android_asset/pdfjs/web/viewer.html?file={baseUrl}{WebUtility.UrlEncode(customWebView.Uri)}");
            }
        }
    }
}
