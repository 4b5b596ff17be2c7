/*
 * Builds the wizard's bottom navigation strip: a back image button, a row of position dots and a
 * next image button, laid out horizontally. The strip goes into the given grid in column 0 at row
 * Constants.NavigationIndex. Both buttons share one ICommand and differ only in their parameter,
 * true for next and false for back. The dot count is capped by Constants.Dots_Maximum, and going
 * over it throws.
 */
using System;
using System.Windows.Input;
using wizard_xamarin.Global;
using Xamarin.Forms;

namespace wizard_xamarin.Helpers
{
    public static class NavigationBarHelper
    {
        public static void GenerateNavigationBar(GenerateNavigationBarRequest request)
        {
            var mainGrid = request.MainGrid;

            // With no grid nothing is built or thrown, so the dots limit is not checked either.
            if (mainGrid != null)
            {
                var mainStackLayout = new StackLayout
                {
                    BackgroundColor = Constants.NavBackgroundColor,
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.End
                };

                // The add order fixes the layout: back on the left, dots in the middle, next on
                // the right.
                mainStackLayout.Children.Add(GenerateImageButton(request.ChangePageCommand, true));
                mainStackLayout.Children.Add(GenerateNavigationDots(request.CurrentIndex, request.ItemsCount));
                mainStackLayout.Children.Add(GenerateImageButton(request.ChangePageCommand, false));

                mainGrid.Children.Add(mainStackLayout, 0, Constants.NavigationIndex);
            }
        }

        /// <summary>
        /// Generates The Next or Back Button
        /// </summary>
        private static StackLayout GenerateImageButton(ICommand command, bool IsBackButton = false)
        {
            //Generate Buttons
            var image = new ImageButton
            {
                Source = IsBackButton ? Constants.BackImageSource : Constants.NextImageSource,
                Margin = Constants.NavButtonMargin,
                Command = command,
                CommandParameter = !IsBackButton
            };

            //Stack Custom Navigation Area
            var stackImage = new StackLayout();
            stackImage.Children.Add(image);
            // The back button's container starts fully transparent while next is visible; opacity
            // hides it without removing it from the layout.
            stackImage.Opacity = IsBackButton ? 0 : 1;
            stackImage.WidthRequest = Constants.NavWidthRequest;
            stackImage.HeightRequest = Constants.NavHeightRequest;
            return stackImage;
        }

        /// <summary>
        /// Generates Wizard Navigation Dots.
        /// </summary>
        private static StackLayout GenerateNavigationDots(int currentIndex, int count)
        {
            var result = new StackLayout();

            // Example: 4 items with currentIndex 2 give four dots, and only the third gets the
            // selected colors, since indices are zero-based. A count of 0 gives an empty stack.
            if (count <= Constants.Dots_Maximum)
            {
                for (var i = 0; i < count; i++)
                {
                    result.Children.Add(
                        new Button
                        {
                            HeightRequest = Constants.Dots_Height,
                            WidthRequest = Constants.Dots_Width,
                            BorderWidth = Constants.Dots_BorderWidth,
                            CornerRadius = Constants.Dots_CornerRadius,
                            Margin = Constants.Dots_Margin,
                            HorizontalOptions = LayoutOptions.Center,
                            VerticalOptions = LayoutOptions.Center,
                            BackgroundColor = i == currentIndex ?
                           Constants.IndexSel : Constants.IndexUnsel,
                            BorderColor = i == currentIndex ?
                           Constants.IndexSel : Constants.IndexUnsel
                        }
                    );
                }

                result.Orientation = StackOrientation.Horizontal;
                result.HorizontalOptions = LayoutOptions.CenterAndExpand;

                return result;
            }
            else
            {
                // A count above Dots_Maximum throws a plain Exception, which surfaces from
                // GenerateNavigationBar.
                throw new Exception("Wizard Elements limit reached, make sure to usea a maximum of 10 Elements.");
            }
        }
    }

    /// <summary>
    /// Input for GenerateNavigationBar: CurrentIndex is zero-based and ItemsCount sets the number
    /// of dots.
    /// </summary>
    public class GenerateNavigationBarRequest
    {
        public ICommand ChangePageCommand { get; set; }
        public Grid MainGrid { get; set; }
        public int CurrentIndex { get; set; }
        public int ItemsCount { get; set; }
    }
}
