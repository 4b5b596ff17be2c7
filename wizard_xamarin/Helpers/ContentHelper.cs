/*
 * Builds the empty two-row grid inside each page's scroll view, with an upper stack for the image
 * area and a lower stack for the rest of the content. The rows are star-weighted, so they share
 * the available height in the ratio TopGridDim to BottomGridDim.
 */
using wizard_xamarin.Global;
using wizard_xamarin.Models.Elements;
using Xamarin.Forms;

namespace wizard_xamarin.Helpers
{
    public static class ContentHelper
    {
        public static Grid CreateContentGrid()
        {
            var mainGrid = new Grid { RowSpacing = 0 };

            // Set Height of Bitmap Area and Container Area.

            int TopGridDim = Constants.DefaultTopGridDim;
            int BottomGridDim = Constants.DefaultBottomGridDim;

            // When the display height from GlobalHelper exactly equals IPodPixelHeight, the ratio
            // becomes 2:5 and the upper row gets two sevenths of the height. A failed display
            // query returns 0, which keeps the defaults unless that constant is also 0.
            if (GlobalHelper.GetDeviceHeight().Equals(Constants.IPodPixelHeight))
            {
                TopGridDim = 2;
                BottomGridDim = 5;
            }

            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(TopGridDim, GridUnitType.Star) });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(BottomGridDim, GridUnitType.Star) });

            // Add Bitmap Area and Stack Area.
            mainGrid.Children.Add(GenerateBitmapArea(), 0, 0);
            mainGrid.Children.Add(GenerateStackArea(), 0, 1);

            return mainGrid;
        }

        private static StackLayout GenerateStackArea()
        {
            var stackElements = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Fill
            };

            return stackElements;
        }

        private static StackLayout GenerateBitmapArea()
        {
            var bitmapArea = new StackLayout
            {
                VerticalOptions = LayoutOptions.Fill
            };

            return bitmapArea;
        }
    }
}
