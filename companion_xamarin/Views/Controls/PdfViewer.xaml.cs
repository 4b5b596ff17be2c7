/*
 * Wraps a CustomWebView in a bindable control. Changes to the Source and Url properties run static
 * callbacks that copy the new value onto the web view's Uri and Url, so any binding update reaches
 * the viewer straight away. The share button hands the current Source to an IPrintService, and the
 * close button pops the modal page that hosts the viewer.
 */
using System;
using System.Windows.Input;

using Xamarin.Essentials;
using Xamarin.Forms;

using companion_xamarin.Interfaces;

namespace companion_xamarin.Views.Controls
{
    public partial class PdfViewer : ContentView
    {
        /// <summary>
        /// Source is also the value the share button hands to the print service, so it feeds both
        /// display and sharing.
        /// </summary>
        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(
                    propertyName: nameof(Source),
                    returnType: typeof(string),
                    declaringType: typeof(PdfViewer),
                    defaultValue: null,
                    defaultBindingMode: BindingMode.TwoWay,
                    validateValue: null,
                    propertyChanged: SetViewerSource);

        public static readonly BindableProperty UrlProperty =
            BindableProperty.Create(
                    propertyName: nameof(Url),
                    returnType: typeof(string),
                    declaringType: typeof(PdfViewer),
                    defaultValue: default(string),
                    defaultBindingMode: BindingMode.TwoWay,
                    validateValue: null,
                    propertyChanged: OnUrlPropertyChanged
                    );

        public static readonly BindableProperty CloseCommandProperty =
            BindableProperty.Create(
                    propertyName: nameof(CloseCommand),
                    returnType: typeof(ICommand),
                    declaringType: typeof(PdfViewer),
                    defaultValue: default(ICommand),
                    defaultBindingMode: BindingMode.TwoWay);

        public PdfViewer()
        {
            InitializeComponent();
        }

        public string Source
        {
            get => (string)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        public string Url
        {
            get => (string)GetValue(UrlProperty);
            set => SetValue(UrlProperty, value);
        }

        public ICommand CloseCommand
        {
            get => (ICommand)GetValue(CloseCommandProperty);
            set => SetValue(CloseCommandProperty, value);
        }

        void OnShareButtonTapped(object sender, System.EventArgs e)
        {
            // The service is fetched as the global instance on every tap rather than cached in a
            // field.
            var service = DependencyService.Get<IPrintService>(DependencyFetchTarget.GlobalInstance);
            // Without a bound Source there is nothing to share, so the tap is ignored.
            if (Source != null)
            {
                service.Share(Source, true);
            }
        }
        void CloseTapped(object sender, System.EventArgs e)
        {
            // This pops the modal stack, not the regular navigation stack.
            Navigation.PopModalAsync();
        }

        /// <summary>
        /// The "as" cast turns any non-string value into null, and that null is then assigned to
        /// the web view's Uri.
        /// </summary>
        static void SetViewerSource(BindableObject bindable, object oldVal, object newVal)
        {
            var val = newVal as string;

            ((PdfViewer)bindable).pdfViewerControl.Uri = val;
        }
        /// <summary>
        /// Works like SetViewerSource, but writes to the web view's Url instead of its Uri.
        /// </summary>
        static void OnUrlPropertyChanged(BindableObject bindable, object oldVal, object newVal)
        {
            var url = newVal as string;

            ((PdfViewer)bindable).pdfViewerControl.Url = url;
        }
    }
}
