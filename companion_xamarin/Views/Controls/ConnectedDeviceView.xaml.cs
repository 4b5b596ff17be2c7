 /*
  * Shows either a compact or a regular scanner layout, and in the regular one draws a gray ring
  * sized to the canvas. IsSmallScreen decides which grid is visible; the constructor applies it
  * first, and the change callback applies it again on every change.
  */
 using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;

namespace companion_xamarin.Views.Controls
{
    public partial class ConnectedDeviceView : ContentView
    {

        public static readonly BindableProperty IsSmallScreenProperty =
            BindableProperty.Create(nameof(IsSmallScreen), typeof(bool), typeof(ConnectedDeviceView), false, BindingMode.OneWay , null , IsSmallScreenPropertyChanged);


        public ConnectedDeviceView()
        {
            InitializeComponent();

            // The change callback runs only when the value actually changes, so the default false
            // never triggers it; these lines set the starting visibility.
            RegularMainConnectivityGrid.IsVisible = !IsSmallScreen;
            SmallMainConnectivityGrid.IsVisible = IsSmallScreen;
        }

        public bool IsSmallScreen
        {
            get => (bool)GetValue(IsSmallScreenProperty);
            set => SetValue(IsSmallScreenProperty, value);
        }

        private void OnCanvasViewPaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            // Get the info for this surface
            SKImageInfo info = args.Info;
            // Get the canvas
            SKCanvas canvas = args.Surface.Canvas;

            // Clear the canvas
            canvas.Clear();

            var paint = new SKPaint()
            {
                Style = SKPaintStyle.Stroke,
                Color = Color.Gray.ToSKColor()
            };

            paint.StrokeWidth = 5;

            // Sizes come from surface pixels with integer halving: a surface 300 pixels wide gives
            // radius 140 and a device image of about 77.8 pixels on each side, which is turned
            // into units by the canvas's pixels per unit (about 25.9 units on a 3x screen).
            int radius = (info.Width / 2) - 10;

            var deviceSize = radius / 1.8 * circleCanvasView.Width / info.Width;

            DeviceImage.HeightRequest = DeviceImage.WidthRequest = deviceSize;

            canvas.DrawCircle(info.Width / 2, info.Height / 2, radius, paint);
        }


        /// <summary>
        /// Keeps exactly one of the two grids visible each time IsSmallScreen changes.
        /// </summary>
        private static void IsSmallScreenPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (ConnectedDeviceView)bindable;
            control.RegularMainConnectivityGrid.IsVisible = !(bool)newValue;
            control.SmallMainConnectivityGrid.IsVisible = (bool)newValue;
        }

    }
}
