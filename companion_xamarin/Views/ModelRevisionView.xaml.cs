/*
 * Displays a revision page whose title, description and image are set through bindable properties,
 * and whose change callbacks copy each new value into the matching named element from the markup.
 * The Yes and No buttons run whatever actions the caller has stored in the two pairing-scheme
 * properties. The exit button binds to the view model created in the constructor. Each new page
 * size recalculates the image height through UpdateLayout.
 */
using System;
using companion_xamarin.ViewModels;
using DLToolkit.Forms.Controls;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace companion_xamarin.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ModelRevisionView : ContentPage
    {
        public static readonly BindableProperty RTitleProperty =
            BindableProperty.Create(nameof(RTitle), typeof(string),
                typeof(ModelRevisionView), null, BindingMode.TwoWay, null, TitlePropertyChanged);

        public static readonly BindableProperty DescriptionProperty =
            BindableProperty.Create(nameof(Description), typeof(string),
                typeof(ModelRevisionView), null, BindingMode.TwoWay, null, DescriptionPropertyChanged);

        public static readonly BindableProperty ImageSourceProperty =
            BindableProperty.Create(nameof(ImageSource), typeof(string),
                typeof(ModelRevisionView), null, BindingMode.TwoWay, null, ImageSourcePropertyChanged);

        /// <summary>
        /// Callers supply the Yes and No handlers through these two action properties; when a
        /// property is left null, its button does nothing.
        /// </summary>
        public static readonly BindableProperty PositivePairingSchemeActionProperty =
            BindableProperty.Create(nameof(PositivePairingSchemeAction), typeof(Action),
                typeof(ModelRevisionView), null, BindingMode.TwoWay);

        public static readonly BindableProperty NegativePairingSchemeActionProperty =
            BindableProperty.Create(nameof(NegativePairingSchemeAction), typeof(Action),
                typeof(ModelRevisionView), null, BindingMode.TwoWay);

        /// <summary>
        /// These hold the last allocated page size, start at zero, and are compared in
        /// OnSizeAllocated to skip repeated allocations of the same size.
        /// </summary>
        private double width;
        private double height;

        public ModelRevisionView()
        {
            // This must run before any property callback, because the named elements that the
            // callbacks write to are created here.
            InitializeComponent();
            BindingContext = new ModelRevisionViewModel();
        }

        public string RTitle
        {
            get { return (string)GetValue(RTitleProperty); }
            set { SetValue(RTitleProperty, value); }
        }

        public string Description
        {
            get { return (string)GetValue(DescriptionProperty); }
            set { SetValue(DescriptionProperty, value); }
        }

        public string ImageSource
        {
            get { return (string)GetValue(ImageSourceProperty); }
            set { SetValue(ImageSourceProperty, value); }
        }

        public Action PositivePairingSchemeAction
        {
            get { return (Action)GetValue(PositivePairingSchemeActionProperty); }
            set { SetValue(PositivePairingSchemeActionProperty, value); }
        }

        public Action NegativePairingSchemeAction
        {
            get { return (Action)GetValue(NegativePairingSchemeActionProperty); }
            set { SetValue(NegativePairingSchemeActionProperty, value); }
        }

        private static void TitlePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // A change callback only runs when the value actually differs, so setting the same
            // title twice does not touch the label.
            var current = bindable as ModelRevisionView;
            current.RevisionTitle.Text = (string)newValue;
        }

        private static void DescriptionPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var current = bindable as ModelRevisionView;
            current.RevisionDescription.Text = (string)newValue;
        }

        private static void ImageSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var current = bindable as ModelRevisionView;
            // The string converts implicitly to an image source, which resolves it as a file name
            // or URI.
            current.RevisionImage.Source = (string)newValue;
            // The width comes from the display in pixels, not from the page size; for example, a
            // display width of 1080 gives 1080 / 0.8 = 1350.
            current.RevisionImage.WidthRequest = DependencyService.Resolve<Services.IXamarinEssentials>().GetDevicePixelWidth()/0.8;
        }

        private void Yes_Clicked(object sender, EventArgs e)
        {
            this.PositivePairingSchemeAction?.Invoke();
        }

        private void No_Clicked(object sender, EventArgs e)
        {
            this.NegativePairingSchemeAction?.Invoke();
        }

        void UpdateLayout()
        {
            // Landscape uses a quarter of the width, while portrait or square uses half the
            // height. For example, 800x400 gives 200, and 400x800 gives 400.
            if (width > height)
            {
                RevisionImage.HeightRequest = width / 4;
            }
            else
            {
                RevisionImage.HeightRequest = height / 2;
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // Repeated calls with an unchanged size skip the layout update, so only a real size or
            // orientation change resizes the image.
            if (!this.width.Equals(width) || !this.height.Equals(height))
            {
                this.width = width;
                this.height = height;
                UpdateLayout();
            }
        }
    }
}
